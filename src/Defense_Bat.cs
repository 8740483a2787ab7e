using UnityEngine;

public class Defense_Bat : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //destroy Bat
        if (transform.position.x > 5.5f)
        {
            // Bats leave play past x 5.5, matching bones and ghosts.
            Destroy(this.gameObject);
        }
    }
}
