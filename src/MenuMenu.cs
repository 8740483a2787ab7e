using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    //loads main game when function is called
    public void LoadGame()
    {
        // Build index 1 is the same scene GameManager reloads on restart.
        SceneManager.LoadScene(1);
    }
}
