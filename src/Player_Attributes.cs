/*
 * Tracks the player's health and handles death: each contact with a grave robber clone takes 50 of
 * the starting 100 and reports the same loss to the UI. Update triggers PlayerDeath once health is
 * at or below zero.
 */
using UnityEngine;

public class Player_Attributes : MonoBehaviour
{
    [SerializeField]
    private int _playerHealth = 100;
    private GameManager _gameManager;
    private Rigidbody2D playerRigidbody;
    private Player_Movement playerMovement;
    private Player_Renderer playerRenderer;
    private Player_Attack playerAttack;
    public bool isDead;
    private UI_Manager _UI_Manager;
    public bool IsDead { get { return isDead; } set { isDead = value; } }
    // Start is called before the first frame update
    void Start()
    {
        playerMovement = GetComponent<Player_Movement>();
        playerRenderer = GetComponent<Player_Renderer>();
        playerAttack = GetComponent<Player_Attack>();
        _gameManager = GameObject.Find("Game_Manager").GetComponent<GameManager>();
        _UI_Manager = GameObject.Find("UI_Manager").GetComponent<UI_Manager>();
        playerRigidbody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_playerHealth <= 0 && isDead == false)
        {
            // isDead limits this to a single call; PlayerDeath stops movement, attacks and
            // animation updates, then ends the game.
            PlayerDeath();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "Enemy_Graverobber(Clone)")
        {
           PlayerLoseHealth(50);
            _UI_Manager.PlayerHealthUpdate(-50);
        }
    }

    public void PlayerLoseHealth(int healthLost)
    {
        // Damage applies only while health is positive, so the last hit can leave a negative
        // value; for example, 30 minus 50 gives -20.
        if (_playerHealth > 0)
        {
            _playerHealth -= healthLost;
        }
        
    }

    public void PlayerDeath()
    {
        isDead = true;
        playerMovement.StopMovement();
        playerAttack.StopAttack();
        playerRenderer.PlayerDeath();
        _gameManager.GameOver();
    }
}
