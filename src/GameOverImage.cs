using UnityEngine;

public class GameOverImage : MonoBehaviour
{
    [SerializeField]
    private float _speed = 0.1f;
    bool goingDown;
    // Start is called before the first frame update
    void Start()
    {
        goingDown = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (goingDown)
        {
            // At _speed 0.1 the image moves 0.05 units per second.
            transform.Translate(new Vector3(0, -0.5f, 0) * _speed * Time.deltaTime);
        }
        else if (goingDown == false)
        {
            transform.Translate(new Vector3(0, 0.5f, 0) * _speed * Time.deltaTime);
        }

        // The image bobs between y 0.4 and 0.6; past either bound its direction flips.
        if (transform.position.y >= 0.6)
        {
            goingDown = true;
        }
        else if(transform.position.y <= 0.4)
        {
            goingDown = false;
        }
    }
}
