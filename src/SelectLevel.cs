/*
 * Pages through level panels on the level-select screen, sliding all panels sideways so the active
 * 1-based page sits at local x 0. Start replays ScrollNext to reach the level stored in
 * GameManager. The back and next buttons step the page and write it back as selectedLevel. Each
 * step also updates the next button and the page indicator.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectLevel : MonoBehaviour
{
    public GameObject[] panels;
    public GameObject prevButton;
    public GameObject nextButton;

    public Text pageIndicator;

    public int totalPage;
    public int activePage;
    /// <summary>
    /// Horizontal spacing between neighboring panels in local units.
    /// </summary>
    public int panelDistance;

    bool isNavigating;
    // Start is called before the first frame update
    void Start()
    {
        totalPage = panels.Length;
        Debug.Log("total level " + totalPage);

        // Calls ScrollNext selectedLevel-1 times, each step playing the button sound and moving
        // one page; e.g. level 3 gives two steps.
        for (int i = 1; i < GameManager.Instance.selectedLevel; i++)
        {
            ScrollNext();
            if (GameManager.Instance.selectedLevel == totalPage)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        } 


        pageIndicator.text = activePage + "/" + totalPage;

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick_Back()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        // On the first page Back leaves for the menu instead of stepping.
        if (activePage == 1)
        {
            SceneManager.LoadScene("Menu");
        }
        else
        {
            activePage -= 1;
            GameManager.Instance.selectedLevel = activePage;

            isNavigating = true;
            for (int i = 0; i < panels.Length; i++)
            {
                float oriX = (panelDistance * i);
                // Panel i rests at panelDistance*i, shifted left by panelDistance for each page
                // past the first; with 800 and activePage 2, three panels go to -800, 0 and 800.
                float newX = oriX - (panelDistance * (activePage - 1));
                panels[i].transform.DOLocalMoveX(newX, 0.5f).SetEase(Ease.OutQuad);
            }

            isNavigating = false;
            if (activePage == totalPage)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        }

        pageIndicator.text = activePage + "/" + totalPage;

    }

    public void OnClick_Next()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        // Stops at the last page, where the next button is also hidden.
        if (activePage < totalPage)
        {
            activePage+=1;
            GameManager.Instance.selectedLevel = activePage;

            isNavigating = true;
            for (int i = 0; i < panels.Length; i++)
            {
                float oriX = (panelDistance * i);
                float newX = oriX - (panelDistance * (activePage - 1));
                panels[i].transform.DOLocalMoveX(newX, 0.5f).SetEase(Ease.OutQuad);
            }

            isNavigating = false;

            if(activePage == totalPage)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }

            pageIndicator.text = activePage + "/" + totalPage;
        }
    }

    /// <summary>
    /// Same paging step as OnClick_Next but leaves GameManager's selectedLevel untouched, which
    /// Start's restore loop relies on.
    /// </summary>
    public void ScrollNext()
    {
        SoundEffectsHelper.Instance.MakeButtonSound();
        if (activePage < totalPage)
        {
            activePage += 1;
            isNavigating = true;
            for (int i = 0; i < panels.Length; i++)
            {
                float oriX = (panelDistance * i);
                float newX = oriX - (panelDistance * (activePage - 1));
                panels[i].transform.DOLocalMoveX(newX, 0.5f).SetEase(Ease.OutQuad);
            }

            isNavigating = false;

            if (activePage == totalPage)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }

            pageIndicator.text = activePage + "/" + totalPage;
        }
    }

}
