/*
 * Spawns ghosts from this defense: after one second, a coroutine instantiates a ghost every
 * _spawnRate seconds (5 by default) and launches it diagonally up and to the right until the
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Defense_Tombstone : MonoBehaviour
{
    [SerializeField]
    private float _ghostSpeed = 0.75f;
    [SerializeField]
    private float _spawnRate = 5f;
    public GameObject ghost;
    private GameObject ghostClone;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator SpawnRoutine()
    {
        yield return new WaitForSeconds(1.0f);

        while (true)
        {
            ghostClone = Instantiate(ghost, transform.position + new Vector3(0.35f, 0.5f, 0), Quaternion.identity);
            // The ghost prefab needs a Rigidbody2D; the default speed of 0.75 gives a velocity of
            // (0.75, 0.375).
            ghostClone.GetComponent<Rigidbody2D>().velocity = new Vector3(_ghostSpeed, _ghostSpeed / 2, 0);
            yield return new WaitForSeconds(_spawnRate);
        }
    }
}
