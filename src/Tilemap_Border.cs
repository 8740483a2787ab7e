using UnityEngine;

/// <summary>
/// This hides only the border's renderer; any collider on it keeps working.
/// </summary>
public class Tilemap_Border : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //make sure borders are hidden
        GetComponent<Renderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
