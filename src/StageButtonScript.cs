using UnityEngine;
using UnityEngine.SceneManagement;

public class StageButtonScript : MonoBehaviour
{
    public int stageId;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Stores the chosen stage, then loads the scene of the current level.
    /// </summary>
    public void PlayStage()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        GameManager.Instance.selectedStage = stageId;
        SceneManager.LoadScene("GamePlay "+ GameManager.Instance.selectedLevel);
    }
}
