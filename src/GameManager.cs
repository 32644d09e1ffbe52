using UnityEngine;

/// <summary>
/// Keeps the player's choice of level and stage across scenes.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    // Both 1-based.
    public int selectedLevel = 1;
    public int selectedStage = 1;

    // The number of stages of each level.
    public int[] levelStages;

    void Awake()
    {
        // Only the first instance stays, across scene loads.
        if (Instance == null)
        {
            DontDestroyOnLoad(this);
            Instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
}
