using UnityEngine;

public class Menu_Start : MonoBehaviour
{
    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;
    public LoadingAnimation _LoadingAnimation;

    // Start is called before the first frame update
    void Start()
    {
        // Caps rendering at 60 frames per second before the loading overlay fades.
        Application.targetFrameRate = 60;
        _LoadingAnimation.FadeOut();
    }
}
