/*
 * Drives one grave robber: each frame it walks down-left along the (-1, -0.5) diagonal, or back
 * up-right once a border turns it around, and it removes itself when its health reaches zero.
 * Thrown bones, bats and ghosts cost it health when their triggers touch it, and any defense it
 * touches is destroyed. Reaching the grass border freezes it and ends the game through the
 * GameManager.
 */
using UnityEngine;

public class Enemy_Graverobber : MonoBehaviour
{
    private Animator animator;
    [SerializeField]
    private float _speed = 0.3f;
    public float _speedModifier = 1f;
    [SerializeField]
    private float _health = 20f;
    private GameManager _gameManager;
    private Rigidbody2D robberRigidbody;
    private UI_Manager _UI_Manager;
    bool isReturning;
    bool canMove = true;
    private Renderer robberRenderer;
    [SerializeField]
    Color colorToTurnTo = Color.white;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        robberRigidbody = GetComponent<Rigidbody2D>();
        _gameManager = GameObject.Find("Game_Manager").GetComponent<GameManager>();
        _UI_Manager = GameObject.Find("UI_Manager").GetComponent<UI_Manager>();
        robberRenderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        //move towards grave
        if(canMove && isReturning == false)
        {
            // Speed scales with _speedModifier, so the default 0.3 becomes 0.15 after a ghost hit.
            transform.Translate(new Vector3(-1.0f, -0.5f, 0) * _speed * _speedModifier * Time.deltaTime);
        }
        //move back to start position if robber hits border
        if(canMove && isReturning == true)
        {
            transform.Translate(new Vector3(1.0f, 0.5f, 0) * _speed * _speedModifier * Time.deltaTime);
        }
        //destroy robber if health is 0
        if (_health <= 0)
        {
            // Health is a float and can drop below zero, so the check uses <= rather than ==.
            Destroy(this.gameObject);
        }
    }

    void TakeDamage(int damageTaken)
    {
        animator.SetTrigger("TakingDamage");
        _health -= damageTaken;
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //take damage from projectiles, destroy defenses on contact
        if (other.name == "Bone_Thrown(Clone)")
        {
            Destroy(other.gameObject);
            // Score is granted only for the killing bone: from 20 health, the first bone leaves 10
            // with no score, and the second reaches 0 and adds 10.
            if (_health - 10 <= 0)
            {
                _UI_Manager.AddScore(10);
            }
            TakeDamage(10);
        }
        else if (other.name == "Defense_Bat(Clone)")
        {
            Destroy(other.gameObject);
            TakeDamage(5);
            if(isReturning == false)
            {
                // A bat knocks an advancing robber back by (0.16, 0.08), along its retreat
                // diagonal.
                transform.position = new Vector3(transform.position.x + 0.16f, transform.position.y + 0.08f, transform.position.z);
            }
        }
        else if (other.name == "Defense_Batcave(Clone)")
        {
            Destroy(other.gameObject);
        }
        else if (other.name == "Defense_Tombstone(Clone)")
        {
            Destroy(other.gameObject);
        }
        else if (other.name == "Defense_Ghost(Clone)")
        {
            Destroy(other.gameObject);
            TakeDamage(5);
            // The slow applies only once: after the first ghost the modifier is 0.5, so later
            // ghosts only deal damage.
            if(_speedModifier == 1)
            {
                robberRenderer.material.color = colorToTurnTo;
                _speedModifier = _speedModifier / 2;
            }
        }
        else if (other.tag == "Player")
        {
            Destroy(this.gameObject);
        }
        else if (other.tag == "Border")
        {
            isReturning = true;
        }
    }
    void OnCollisionEnter2D(Collision2D other)
    {
        //turn back at the graveyard border, end the game at the grass border
        if( other.collider.name == "Tilemap - Graveyard Border")
        {
            isReturning = true;
            animator.Play("Robber_returning");
        }
        else if (other.collider.name == "Tilemap - Grass Border")
        {
            robberRigidbody.velocity = Vector3.zero;
            // Setting canMove to false stops the Translate calls in Update, which move the robber
            // independently of the zeroed velocity.
            canMove = false;
            _gameManager.GameOver();
        }
    }
}
