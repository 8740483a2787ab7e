using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Manager : MonoBehaviour
{
    [SerializeField]
    private GameObject _player;
    public GridLayout gridLayout;
    [SerializeField]
    private GameObject _highlight;

    public GameObject bat_cave;
    public GameObject tombstone;
    GameObject batcaveClone;
    GameObject tombstoneClone;
    public Build_Tile buildTile;

    [SerializeField]
    private Text _scoreText;

    public int score;
    [SerializeField]
    private Text _playerHealthText;

    public int playerHealth;

    [SerializeField]
    private GameObject _gameOverImage;
    [SerializeField]
    private Text _restartText;

    Vector3Int previous;
    // Start is called before the first frame update
    void Start()
    {
        // playerHealth starts at 0, so adding 100 shows "HP: 100" to match the player's starting
        // health.
        PlayerHealthUpdate(100);
        buildTile = GameObject.Find("Build_Tile").GetComponent<Build_Tile>();
    }

    // Update is called once per frame
    void Update()
    {
        //make highlight show and disappear on R
        if(Input.GetKeyDown(KeyCode.R) && _highlight.GetComponent<Renderer>().enabled == true)
        {
            // The else-if means one press toggles only once; two plain ifs would switch it back in
            // the same frame. R is also the restart key in GameManager.
            _highlight.GetComponent<Renderer>().enabled = false;
        }
        else if (Input.GetKeyDown(KeyCode.R) && _highlight.GetComponent<Renderer>().enabled == false)
        {
            _highlight.GetComponent<Renderer>().enabled = true;
        }

        //spawn batcave if option 1 is pressed and there isn't a defense there and there is enough score
        if (Input.GetKeyDown(KeyCode.Alpha1) && buildTile.CanBuild == true && score >= 40)
        {
            // The cost is deducted only after the score check; at 10 points per bone kill, a
            // batcave needs 4 kills.
            SpawnBatCave();
            SubtractScore(40);
        }

        //spawn tombstone if option 2 is pressed and there isn't a defense there and there is enough score
        if (Input.GetKeyDown(KeyCode.Alpha2) && buildTile.CanBuild == true && score >= 50)
        {
            // Tombstones cost 50, which is five bone kills.
            SpawnTombstone();
            SubtractScore(50);
        }
    }

    //make the highlight follow the player
    private void LateUpdate()
    {
        // WorldToCell then CellToWorld snaps the highlight to the origin of the player's cell, the
        // same spot defenses are built on.
        Vector3Int placement = gridLayout.WorldToCell(_player.transform.position);
        _highlight.transform.position = gridLayout.CellToWorld(placement);
    }

    //spawn batcave on player
    private void SpawnBatCave()
    {
        Vector3Int placement = gridLayout.WorldToCell(_player.transform.position);
        batcaveClone = Instantiate(bat_cave, gridLayout.CellToWorld(placement), Quaternion.identity);
    }

    //spawn tombstone on player
    private void SpawnTombstone()
    {
        Vector3Int placement = gridLayout.WorldToCell(_player.transform.position);
        tombstoneClone = Instantiate(tombstone, gridLayout.CellToWorld(placement), Quaternion.identity);
    }

    //Update player health
    public void PlayerHealthUpdate(int _value)
    {
        playerHealth += _value;

        // Health is clamped at 0: 100 - 50 - 50 = 0, and a further -50 still shows 0.
        if(playerHealth < 0)
        {
            playerHealth = 0;
        }

        _playerHealthText.text = "HP: " + playerHealth;
    }

    //increase score
    public void AddScore(int _addedScore)
    {
        score += _addedScore;
        _scoreText.text = "Score: " + score;
    }

    //decrease score
    public void SubtractScore(int _subtractedScore)
    {
        score -= _subtractedScore;
        _scoreText.text = "Score: " + score; 
    }

    //display Game Over and Restart when player dies
    public IEnumerator GameOver()
    {
        // The image and restart text appear 2 s after game over.
        yield return new WaitForSeconds(2.0f);
        _gameOverImage.SetActive(true);
        _restartText.gameObject.SetActive(true);
    }

    //display Restart when player wins
    public void Win()
    {
        _restartText.gameObject.SetActive(true);
    }
}
