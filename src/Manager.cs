/*
 * Runs the flow of one level and carries progress between scene reloads. Start reads the saved
 * level index from PlayerPrefs, builds the level from a premade prefab or from an empty prefab,
 * and shows the home UI. The first click starts play. Slices then report in through AddSlice, and
 * when a circle's count reaches its total, CircleComplete and CreateANewCircle move on to the next
 * of three circles. After the third, LevelComplete saves the next index and reloads scene 0.
 * GameOver also reloads after two seconds without advancing. Textures, background and the
 * new-level flag live in Globals, so they carry across those reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    public bool gameHasStarted;
    public bool gameHasEnded;
    public bool gameIsGameOver;

    public float currentNumberOfSlices = 3;
    public float totalNumberOfSlicesOnCircle = 10;

    public Text percentageText;
    GameObject currentCircle;

    public int numberOfLevel;
    public int numberOfCircleInLevel;
    public GameObject currentLevel;

    public Text levelText;
    public Text homeLevelText;

    public GameObject homeUI;
    public GameObject ingameUI;
    public GameObject afterGameUI;

    public List<GameObject> levelsList;


    public List<Image> circleUIList;
    public Color colorOfCirclesUI;

    public List<Texture> texturesList;

    Globals globals;
    public GameObject emptyLevelPrefab;


    public List<Color> colorsOfBG;
    public List<Sprite> patternsOfBG;
    public Material bgMaterialColor, bgMaterialTiles;

    public GameObject flashImage;

    public List<Sprite> rankSpritesList;
    public List<Image> rankImagesList;
    public List<int> levelOfEachRankList;
    public Sprite defaultRankImage;

    void Start()
    {

        globals = FindObjectOfType<Globals>();
        // Time.timeScale is global and survives scene loads, so it is put back to normal speed on
        // every reload.
        Time.timeScale = 1;

        // GetInt yields 0 when the key is absent. The index is zero-based, so a saved 4 is shown
        // as "Level 5".
        numberOfLevel = PlayerPrefs.GetInt("level");
        levelText.text = "Level " + (numberOfLevel + 1);
        homeLevelText.text = "Level " + (numberOfLevel + 1);

        homeUI.SetActive(true);
        ingameUI.SetActive(false);
        afterGameUI.SetActive(false);

        flashImage.SetActive(false);

        CreateTheLevel();
        numberOfCircleInLevel = 0;

        StartCoroutine(LateStart());
        StartCoroutine(GetTheUnlockedRanks());
    }

    /// <summary>
    /// Runs a tenth of a second after Start. Random textures and background are only picked when
    /// Globals marks a new level; otherwise the stored ones are reused, so replaying after a game
    /// over keeps the same look.
    /// </summary>
    IEnumerator LateStart()
    {
        yield return new WaitForSeconds(0.1f);

        if (globals.isNewLevel == true)
        {
            globals.isNewLevel = false;
            SetTheTextureOfEachCircle();
            SetBG();
        }

        // Applied on every load, so Globals must already hold a background sprite.
        GetBG();
    }

    void Update()
    {
        // gameHasStarted stays true until the scene reloads, so only the first click starts play.
        // currentCircle is only assigned by FindTheCircle, which must have run before this click.
        if (Input.GetMouseButtonDown(0) && gameHasStarted == false)
        {
            gameHasStarted = true;
            homeUI.SetActive(false);
            ingameUI.SetActive(true);
            afterGameUI.SetActive(false);
            currentCircle.GetComponent<Circle>().CallANewSlice();
        }
    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }

    public void GameOver()
    {
        // gameHasEnded also stops slice movement and blocks completion. The level index is left
        // unchanged, so the same level is played again.
        gameHasEnded = true;
        gameIsGameOver = true;

        StartCoroutine(CheckForAd());
        StartCoroutine(GameOverLogic());
    }
    IEnumerator GameOverLogic()
    {
        yield return new WaitForSeconds(2);
        Restart();
    }



    public void AddSlice()
    {
        // Both counts are floats, so the percentage below divides without integer truncation.
        currentNumberOfSlices++;
        UpdatePercentage();
        CheckIfAllSlices();
    }


    void CheckIfAllSlices()
    {
        // The test is exact equality, so completion fires only when the count lands exactly on the
        // total. The gameHasEnded guard keeps it from firing twice.
        if (currentNumberOfSlices == totalNumberOfSlicesOnCircle && gameHasEnded == false)
        {
            gameHasEnded = true;
            CircleComplete();
        }
    }

    void UpdatePercentage()
    {
        // For example, 3 of 10 slices gives 0.3 × 100, shown as "30%".
        percentageText.text = ((currentNumberOfSlices / totalNumberOfSlicesOnCircle) * 100).ToString("0") + "%";
        percentageText.gameObject.GetComponent<Animation>().Play();
    }



    void CircleComplete()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);

        if (currentCircle)
        {
            currentCircle.GetComponent<Animation>().Play();
            currentCircle.GetComponent<Circle>().CreateFinishParticles();
            currentCircle.GetComponent<Circle>().StraightenUpCircle();
        }

        StartCoroutine(CheckForAd());
        StartCoroutine(CreateANewCircle());
    }


    IEnumerator CreateANewCircle()
    {
        if (currentCircle)
        {
            currentCircle = null;
        }

        // Marks the circle that was just finished, before the index advances.
        UpdateCircleUI(numberOfCircleInLevel);

        yield return new WaitForSeconds(1.5f);
        gameHasEnded = false;

        // Indices 0 and 1 advance to the next circle. Finishing index 2, the third circle, ends
        // the level, so circleUIList needs at least three entries.
        if (numberOfCircleInLevel < 2)
        {

            numberOfCircleInLevel++;

            FindTheCircle();

            // The level is moved to the new index and given 1.5 s before the next slice is called.
            currentLevel.GetComponent<Level>().MoveTheLevel(numberOfCircleInLevel);
            yield return new WaitForSeconds(1.5f);

            currentCircle.GetComponent<Circle>().CallANewSlice();
        }
        else
        {
            StartCoroutine(HapticCelebration());
            StartCoroutine(LevelComplete());
        }
    }

    IEnumerator HapticCelebration()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        yield return new WaitForSeconds(0.1f);
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        yield return new WaitForSeconds(0.1f);
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
    }

    public void FindTheCircle()
    {
        if (currentLevel)
        {
            // The slice counts are reloaded from the newly selected circle, so the percentage
            // resets for each circle.
            currentCircle = currentLevel.GetComponent<Level>().circlesList[numberOfCircleInLevel];

            if (currentCircle.activeSelf == false)
            {
                currentCircle.SetActive(true);
            }

            currentNumberOfSlices = currentCircle.GetComponent<Circle>().numberOfInitialSlices;
            totalNumberOfSlicesOnCircle = currentCircle.GetComponent<Circle>().totalSlicesOnCircle;
            UpdatePercentage();

        }
    }


    void CreateTheLevel()
    {
        // This picks a premade level while the index is in range: with 5 premade levels, indices
        // 0–4 are premade and index 5 uses the empty prefab.
        if (numberOfLevel + 1 <= levelsList.Count) //sets the pre made levels
        {
            currentLevel = Instantiate(levelsList[numberOfLevel]);
        }
        else
        {
            if (globals.isNewLevel == true)  //decides if it needs to create a totally random level
            {
                currentLevel = Instantiate(emptyLevelPrefab);
                currentLevel.GetComponent<Level>().createARandomLevel = true;

            }
            else  // creates another level with the values set from the last random create
            {
                // Rebuilds the circles from the parameters kept in Globals, so a replayed random
                // level matches the previous attempt.
                currentLevel = Instantiate(emptyLevelPrefab);
                globals.CreateTheCirclesWithParameters(currentLevel.GetComponent<Level>());
            }
        }
    }

    void SetTheTextureOfEachCircle()
    {
        // Writes into the Globals list by circle index, so that list needs at least one slot per
        // circle.
        for (int x = 0; x < currentLevel.GetComponent<Level>().circlesList.Count; x++)
        {
            int r = Random.Range(0, texturesList.Count);
            globals.circlesTextureList[x] = texturesList[r];
        }
    }

    void SetBG()
    {
        // Each pass overwrites the same field, so the stored colour is the last random pick. The
        // pattern loop below works the same way.
        for (int x = 0; x < colorsOfBG.Count; x++)
        {
            int r = Random.Range(0, colorsOfBG.Count);
            globals.colorOfBG = colorsOfBG[r];
        }

        for (int x = 0; x < patternsOfBG.Count; x++)
        {
            int r = Random.Range(0, patternsOfBG.Count);
            globals.spriteOfBG = patternsOfBG[r];
        }
    }
    void GetBG()
    {
        bgMaterialColor.color = globals.colorOfBG;
        bgMaterialTiles.mainTexture = globals.spriteOfBG.texture;
    }

    public void GetTheTextureOfEachCircle()
    {
        for (int x = 0; x < currentLevel.GetComponent<Level>().circlesList.Count; x++)
        {
            // Copies the stored textures onto each Circle by matching index.
            currentLevel.GetComponent<Level>().circlesList[x].GetComponent<Circle>().sliceTexture = globals.circlesTextureList[x];
        }
    }

    IEnumerator LevelComplete()
    {
        Debug.Log("Level complete!");

        homeUI.SetActive(false);
        ingameUI.SetActive(false);
        afterGameUI.SetActive(true);

        // Setting the flag makes the next load pick new looks and, past the premade levels, a new
        // random layout.
        globals.isNewLevel = true;
        if (globals.levelCreated)
        {
            Destroy(globals.levelCreated);
        }

        numberOfLevel++;
        // The incremented index is saved before the reload, so Start picks up the next level.
        PlayerPrefs.SetInt("level", numberOfLevel);

        // A level end runs CheckForAd twice, once from CircleComplete and once here.
        StartCoroutine(CheckForAd());

        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(0);
    }


    void UpdateCircleUI(int circle)
    {
        circleUIList[circle].GetComponent<Shadow>().enabled = true;
        // The UI dot takes the finished circle's secondary slice colour.
        circleUIList[circle].color = currentLevel.GetComponent<Level>().circlesList[circle].GetComponent<Circle>().secondaryColorOfSlice;
        circleUIList[circle].GetComponent<Animation>().Play();
    }

    IEnumerator GetTheUnlockedRanks()
    {
        for (int x = 0; x < levelOfEachRankList.Count; x++)
        {
            // Every rank is first shown as a dim placeholder: black at 20% alpha.
            rankImagesList[x].sprite = defaultRankImage;
            rankImagesList[x].GetComponent<Shadow>().enabled = false;
            rankImagesList[x].color = new Color(0f, 0f, 0f, 0.2f);
        }

        yield return new WaitForSeconds(0.5f);
        for (int x = 0; x < levelOfEachRankList.Count; x++)
        {
            // A rank unlocks once its required index is at or below the saved one. With thresholds
            // {0, 5, 10} and index 6, the first two are revealed 0.08 s apart.
            if (levelOfEachRankList[x] <= numberOfLevel)
            {
                rankImagesList[x].sprite = rankSpritesList[x];
                rankImagesList[x].GetComponent<Shadow>().enabled = true;
                rankImagesList[x].color = new Color(1, 1, 1, 1);
                rankImagesList[x].GetComponent<Animation>().Play();

                yield return new WaitForSeconds(0.08f);
            }
        }

    }


    IEnumerator CheckForAd()
    {
        yield return new WaitForSeconds(0.5f);

        // The call counter persists in PlayerPrefs: starting from 0, calls one to five store 1–5,
        // and the sixth shows an ad and stores 0.
        int adInt = PlayerPrefs.GetInt("ad");
        adInt++;

        if (adInt >= 6)
        {
            adInt = 0;

            Advertisement.Show();
        }

        PlayerPrefs.SetInt("ad", adInt);
    }
}
