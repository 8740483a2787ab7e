using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private static int _gameCount;
    [SerializeField]
    private int gameStatus;
    public int GameStatus { get { return gameStatus; } set { gameStatus = value; } }
    [SerializeField]
    private Player_Movement playerMovement;
    [SerializeField]
    private Player_Attack playerAttack;
    private UI_Manager _UI_Manager;
    private float roundTime = 150f;
    private float winTime;
    // Start is called before the first frame update
    void Start()
    {
        _UI_Manager = GameObject.Find("UI_Manager").GetComponent<UI_Manager>();
        //make player not collide with player attack
        Physics2D.IgnoreLayerCollision(9, 9);
        //make robber not collide with robber attack
        Physics2D.IgnoreLayerCollision(10, 10);
        //make robber not collider with robber projectile
        Physics2D.IgnoreLayerCollision(10, 11);
        //make robber not collide with player projectile
        Physics2D.IgnoreLayerCollision(8, 10);
        Physics2D.IgnoreLayerCollision(8, 11);
        //make player projectile not collide with player
        Physics2D.IgnoreLayerCollision(9, 12);
        //make robber projectile not collide with enemy projectile
        Physics2D.IgnoreLayerCollision(10, 12);

        // The round lasts roundTime (150 s) from this Start; surviving until then wins.
        winTime = Time.time + roundTime;
    }

    // Update is called once per frame
    void Update()
    {
        //allows the game to restart when Restart is displayed
        if(gameStatus == 1 && Input.GetKeyDown(KeyCode.R))
        {
            // Restart is only accepted once gameStatus is 1, which is set on a win or a game over.
            SceneManager.LoadScene(1);
            gameStatus = 0;
        }
        //player wins if game time runs out
        if (Time.time >= winTime && gameStatus == 0)
        {
            // Requiring gameStatus 0 keeps a lost game from also winning, and setting it to 1
            // below makes this run once.
            Debug.Log("Player Wins");
            playerMovement.StopMovement();
            playerAttack.StopAttack();
            _UI_Manager.Win();
            gameStatus = 1;
        }
    }

    //allows game over to be called in other scripts
    public void GameOver()
    {
        //the game ends only once, and not after the player has won
        if (gameStatus == 1)
        {
            // Returning here means repeated calls do nothing, since both the player's death and a
            // robber reaching the grass border call GameOver.
            return;
        }
        Debug.Log("Game Over");
        gameStatus = 1;
        playerMovement.StopMovement();
        StartCoroutine(_UI_Manager.GameOver());
    }
}
