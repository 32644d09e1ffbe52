/*
 * Runs one stage of a gameplay scene. Start picks the background and bar sprites using the 1-based
 * selectedStage held in GameManager. It then places the stage's correct molecule and randomly
 * chosen others at distinct random pin points. LaunchRocket opens the gates, flies the rocket to a
 * target, plays an explosion there and spends one shot through CheckAmmo, and ShowReward picks its
 * sprite from the shots left. The remaining buttons pause, retry or move on by loading scenes
 * named from GameManager's selection.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RandomGamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start to this instance, so other scripts reach the manager through it.
    /// </summary>
    public static RandomGamePlayManager Instance;
    public GameObject[] AllMolecules;
    public Transform[] pinPoints;
    public GameObject rocket;
    public GameObject gateL;
    public GameObject gateR;
    public GameObject goodPanel;
    public GameObject failPanel;
    public GameObject pausePanel;
    public GameObject rewardPanel;
    public GameObject explosion;
    public GameObject[] ammos;
    public Image pointObject;
    public Sprite[] pointSprites;
    public bool isRandom;
    /// <summary>
    /// Number of molecules shown per stage, indexed by stage minus one like correctMols, bgSprites
    /// and barSprites.
    /// </summary>
    public int[] totalMol;
    public GameObject[] correctMols;
    public int correctId;
    public Image bgImg;
    public Sprite[] bgSprites;
    public Image barImg;
    public Sprite[] barSprites;
    public GameObject[] Molecules;
    public Sprite[] rewardSprites;

    public int targetCount;

    /// <summary>
    /// Shots left; each LaunchRocket lowers it by one until zero, and it also indexes ammos and
    /// rewardSprites.
    /// </summary>
    public int totalAmmo;

    public bool isPause;

    /// <summary>
    /// Rocket's local start position, recorded before any launch moves it.
    /// </summary>
    public Vector3 initRocketPos;
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        initRocketPos = rocket.transform.localPosition;
        bgImg.sprite = bgSprites[GameManager.Instance.selectedStage - 1];
        barImg.sprite = barSprites[GameManager.Instance.selectedStage - 1];
        Debug.Log(GameManager.Instance.selectedStage);
        InitiateRandomLevel();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitiateRandomLevel()
    {
        int i = GameManager.Instance.selectedStage - 1;

        // The stage's correct molecule is flagged, and its id seeds the list so it is always among
        // the shown molecules.
        correctId = correctMols[i].GetComponent<MoleculeScript>().id;
        correctMols[i].GetComponent<MoleculeScript>().isCorrect = true;

        List<int> molsId = new List<int>();
        molsId.Add(correctId);

        // Fills the other totalMol[i]-1 slots with ids not yet chosen, redrawing on repeats, so
        // AllMolecules needs at least totalMol[i] distinct ids.
        for(int j = 1; j < totalMol[i]; j++)
        {
            int randIndex = Random.Range(0, AllMolecules.Length);
            while (molsId.Contains(AllMolecules[randIndex].GetComponent<MoleculeScript>().id))
            {
                randIndex = Random.Range(0, AllMolecules.Length);
            }
            molsId.Add(AllMolecules[randIndex].GetComponent<MoleculeScript>().id);
        }

        List<int> molsIndex = new List<int>();

        // Picks totalMol[i] distinct pin indices the same way, so pinPoints needs at least that
        // many entries; e.g. 3 molecules on 5 pins might get pins 4, 0 and 2.
        for (int j = 0; j < totalMol[i]; j++)
        {
            int randIndex = Random.Range(0, pinPoints.Length);
            while (molsIndex.Contains(randIndex))
            {
                randIndex = Random.Range(0, pinPoints.Length);
            }
            molsIndex.Add(randIndex);
        }

        for (int j = 0; j < totalMol[i]; j++)
        {
            // The entries of molsId are ids, so each molecule is found by its id in AllMolecules.
            GameObject molecule = System.Array.Find(AllMolecules, m => m.GetComponent<MoleculeScript>().id == molsId[j]);
            // The j-th id is paired with the j-th picked pin, so the correct molecule lands on the
            // first pin drawn.
            molecule.SetActive(true);
            molecule.transform.position = pinPoints[molsIndex[j]].position;
        }
    }

    public void SelectLevel()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        SceneManager.LoadScene("SelectLevel");
    }

    public void Pause()
    {
        if (!isPause)
        {
            isPause = true;
            pausePanel.SetActive(true);
            pausePanel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            SoundEffectsHelper.Instance.MakeButtonSound();
        }

    }

    public void UnPause()
    {
        if (isPause)
        {
            // isPause clears at once, before the 0.5 s shrink ends and the panel is deactivated.
            pausePanel.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                pausePanel.SetActive(false);
            });
            isPause = false;
            SoundEffectsHelper.Instance.MakeButtonSound();
        }

    }

    public void Retry()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        // Resets to stage 1 before reloading the current scene, so Start rebuilds the layout for
        // the first stage.
        GameManager.Instance.selectedStage = 1;
        Debug.Log("Retry Stage " + GameManager.Instance.selectedStage);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void NextLevel()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();

        int currLevel = GameManager.Instance.selectedLevel;
        int currStage = GameManager.Instance.selectedStage;
        int totalLevel = GameManager.Instance.levelStages.Length;
        // levelStages holds the stage count of each 1-based level; with {3,4}, level 1 stage 2
        // goes to stage 3, level 1 stage 3 goes to level 2 stage 1 in scene "GamePlay 2", and
        // level 2 stage 4 returns to SelectLevel.
        int totalStage = GameManager.Instance.levelStages[currLevel - 1];


        if (currStage < totalStage)
        {
            currStage ++;
            GameManager.Instance.selectedStage = currStage;
            SceneManager.LoadScene("GamePlay " + currLevel);
        }
        else
        {
            if (currLevel < totalLevel)
            {
                Debug.Log(currLevel +"/" + totalLevel);
                currLevel += 1;
                currStage = 1;
                GameManager.Instance.selectedLevel = currLevel;
                GameManager.Instance.selectedStage = currStage;
                SceneManager.LoadScene("GamePlay "+ currLevel);
            }
            else
            {
                SceneManager.LoadScene("SelectLevel");
            }
        }

    }

    public void LaunchRocket(Transform target)
    {
        gateL.transform.DORotate(new Vector3(0, 0, 45), 1f);
        gateR.transform.DORotate(new Vector3(0, 0, -45), 1f);
        SoundEffectsHelper.Instance.MakeRocketSFX();
        // The rocket waits out the 1 s gate rotation before its 2 s flight, but its up axis is
        // aimed at the target immediately.
        rocket.transform.DOMove(target.position, 2f).SetDelay(1f);
        rocket.transform.up = (target.position - rocket.transform.position);

        explosion.transform.position = target.position;

        // The explosion is placed and shown at once; its grow and fade start after 2 s, while the
        // rocket's flight ends at 3 s.
        explosion.SetActive(true);

        explosion.transform.DOScale(Vector3.one, 1f).SetDelay(2f);
        explosion.GetComponent<MaskableGraphic>().DOFade(0, 1f).SetDelay(2f);
        CheckAmmo();
    }

    public void ShowReward()
    {
        // Uses the shots still left as the index, so rewardSprites needs totalAmmo+1 entries; e.g.
        // 2 shots left shows rewardSprites[2].
        rewardPanel.GetComponent<Image>().sprite = rewardSprites[totalAmmo];
        rewardPanel.SetActive(true);
        rewardPanel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // The shrink waits 2 s, so the panel pops in over 0.5 s and stays up about 1.5 s before
        // closing.
        rewardPanel.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(2f);
    }

    public void CheckAmmo()
    {
        if(totalAmmo > 0)
        {
            // Decrements first so the hidden icon is the last visible one; e.g. 3 shots hides
            // ammos[2], and at 0 nothing changes.
            totalAmmo--;
            ammos[totalAmmo].SetActive(false);
        }
    }

}
