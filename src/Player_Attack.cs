using UnityEngine;

public class Player_Attack : MonoBehaviour
{
    [SerializeField]
    private float attackRate = 1.5f;
    public GameObject bone;
    public GameObject Player;
    public bool canAttack;
    public float boneSpeed = 1f;
    private GameObject boneClone;
    private float nextAttack;
    // Start is called before the first frame update
    void Start()
    {
        canAttack = true;
    }

    // Update is called once per frame
    void Update()
    {
        //throw a bone when space is pressed and the attack is ready
        if (Input.GetKeyDown(KeyCode.Space) && Time.time > nextAttack && canAttack)
        {
            // With attackRate 1.5, the next throw is allowed only after 1.5 s.
            nextAttack = Time.time + attackRate;
            Fire();
        }
    }

    private void Fire()
    {
        boneClone = Instantiate(bone, Player.transform.position + new Vector3(0.25f, 0.25f, 0), Quaternion.identity);
        // Bones use the same 2:1 slope as bats and ghosts, so they travel along the robbers' path.
        boneClone.GetComponent<Rigidbody2D>().velocity = new Vector3(boneSpeed, boneSpeed / 2, 0);
    }

    public void StopAttack()
    {
        canAttack = false;
    }
}
