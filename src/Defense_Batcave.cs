/*
 * Spawns bats from this defense: after a one-second delay, a coroutine instantiates a bat every
 * _spawnRate seconds and launches it diagonally up and to the right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Defense_Batcave : MonoBehaviour
{
    [SerializeField]
    private float _batSpeed = 0.75f;
    [SerializeField]
    private float _spawnRate = 4f;
    public GameObject bat;
    private GameObject batClone;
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
            batClone = Instantiate(bat, transform.position + new Vector3(0.35f, 0.5f, 0), Quaternion.identity);
            // The bat prefab needs a Rigidbody2D; with the default speed of 0.75 the velocity is
            // (0.75, 0.375), along the (1, 0.5) diagonal.
            batClone.GetComponent<Rigidbody2D>().velocity = new Vector3(_batSpeed, _batSpeed / 2, 0);
            yield return new WaitForSeconds(_spawnRate);
        }
    }
}
