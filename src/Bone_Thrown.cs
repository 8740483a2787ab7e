using UnityEngine;

public class Bone_Thrown : MonoBehaviour
{
    GameManager _gameManager;
    // Start is called before the first frame update
    void Start()
    {
        _gameManager = GameObject.Find("Game_Manager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        //destroy Bone
        if (transform.position.x > 5.5f)
        {
            // Bones are removed once past x 5.5, the same cut-off bats and ghosts use.
            Destroy(this.gameObject);
        }
    }
}
