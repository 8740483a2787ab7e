/*
 * Reports whether a defense may be built here: the flag starts true, turns false while a batcave
 * or tombstone clone overlaps this trigger, and turns true again when one leaves.
 */
using UnityEngine;

public class Build_Tile : MonoBehaviour
{
    private bool canBuild;
    public bool CanBuild { get { return canBuild; } }
    // Start is called before the first frame update
    void Start()
    {
        canBuild = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Matches by exact clone name, so only instantiated copies of the two defense prefabs block
    /// building.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.name == "Defense_Batcave(Clone)")
        {
            canBuild = false;
        }
        else if (other.name == "Defense_Tombstone(Clone)")
        {
            canBuild = false;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == "Defense_Batcave(Clone)")
        {
            canBuild = true;
        }
        else if (other.name == "Defense_Tombstone(Clone)")
        {
            canBuild = true;
        }
    }
}
