/*
 * Menu for the monster section: fades out the loading animation on start, then each button handler
 * loads one scene by name through ChangeScenes.
 */
using UnityEngine;

public class OtogamiTopController : MonoBehaviour
{
    [SerializeField]
    private LoadingAnimation m_loadingAnimation;
    [SerializeField]
    private ChangeScenes m_ChangeScene;

    private void Start()
    {
        m_loadingAnimation.FadeOut();
    }

    #region Button
    /// <summary>
    /// The recipe button leads to the scene named MyOtogami_Score.
    /// </summary>
    public void GoToRecipe()
    { 
        this.m_ChangeScene.ChangeScene("MyOtogami_Score"); 
    }

    public void GoToOrganization()
    { 
        this.m_ChangeScene.ChangeScene("Organization"); 
    }

    public void GoToMyOtogami()
    {
         this.m_ChangeScene.ChangeScene("MyOtogami");
    }

    public void GoToAlbum()
    { 
        this.m_ChangeScene.ChangeScene("Album"); 
    }
    #endregion
}
