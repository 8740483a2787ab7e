/*
 * Spawns grave robbers on seven fixed diagonal lanes: a steady coroutine releases one robber in a
 * random lane every 4 seconds after a 3-second delay. Update also fires two one-time waves, 45 and
 * 90 seconds after Start. Each wave's flag is set before its coroutine starts, so each wave runs
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Spawn_Manager : MonoBehaviour
{
    [SerializeField]
    private GameObject _enemyGraverobber;
    private readonly Vector3[] positions = new Vector3[10];
    [SerializeField]
    private bool _wave1, _wave2;
    [SerializeField]
    private float _wave1Time, _wave2Time;
    // Start is called before the first frame update
    void Start()
    {
        // Lanes step by +0.5 in x and -0.25 in y, from (1, 2.2) at index 0 to (4, 0.7) at index 6.
        positions[0] = new Vector3(1.0f, 2.2f, 0);
        positions[1] = new Vector3(1.5f, 1.95f, 0);
        positions[2] = new Vector3(2.0f, 1.7f, 0);
        positions[3] = new Vector3(2.5f, 1.45f, 0);
        positions[4] = new Vector3(3f, 1.2f, 0);
        positions[5] = new Vector3(3.5f, 0.95f, 0);
        positions[6] = new Vector3(4f, 0.7f, 0);

        StartCoroutine(SpawnRoutine_Robber());

        // These times are set here, replacing any values entered in the Inspector.
        _wave1Time = Time.time + 45;
        _wave2Time = Time.time + 90;
        _wave1 = false;
        _wave2 = false;
    }
    
    // Update is called once per frame
    void Update()
    {
        if(Time.time >= _wave1Time && _wave1 == false)
        {
            Debug.Log("Wave1");
            _wave1 = true;
            StartCoroutine(ActivateWave1());
        }
        if (Time.time >= _wave2Time && _wave2 == false)
        {
            Debug.Log("Wave2");
            _wave2 = true;
            StartCoroutine(ActivateWave2());
        }
    }

    IEnumerator SpawnRoutine_Robber()
    {
        yield return new WaitForSeconds(3f);

        while (true)
        {
            // The integer Random.Range excludes its maximum, so this picks lanes 0 to 6.
            Instantiate(_enemyGraverobber, positions[Random.Range(0, 7)], Quaternion.identity);
            yield return new WaitForSeconds(4f);
        }
    }

    IEnumerator ActivateWave1()
    {
        // Wave 1 sends one robber into lanes 0 to 2 and one into lanes 4 to 6, then a third into
        // lanes 4 to 6 after 1.5 seconds.
        Instantiate(_enemyGraverobber, positions[Random.Range(0, 3)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(4, 7)], Quaternion.identity);

        yield return new WaitForSeconds(1.5f);

        Instantiate(_enemyGraverobber, positions[Random.Range(4, 7)], Quaternion.identity);
    }

    IEnumerator ActivateWave2()
    {
        // Wave 2 sends three robbers, one per lane group, then four more after 1.5 seconds.
        Instantiate(_enemyGraverobber, positions[Random.Range(0, 3)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(3, 6)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(4, 7)], Quaternion.identity);

        yield return new WaitForSeconds(1.5f);

        Instantiate(_enemyGraverobber, positions[Random.Range(0, 3)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(0, 3)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(4, 7)], Quaternion.identity);
        Instantiate(_enemyGraverobber, positions[Random.Range(4, 7)], Quaternion.identity);
    }
}
