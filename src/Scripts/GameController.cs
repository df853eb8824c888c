/*
 * Runs a Unity word puzzle in which the player hears a clip for a category and tour, then spells
 * the answer by moving letter tiles from a scrambled output panel into empty input slots. runTour
 * rebuilds both panels from the tour's word through placeInputWords and placeOutputWords, and the
 * hint methods openALetter and removeALetter rebuild them too before editing them. All progress is
 * kept in PlayerPrefs under keys built from Country, CategoryID and TourID: a "passed" flag, the
 * opened-letter indices, a removed-decoys flag and the coin balance. Update animates the displayed
 * coin count toward the stored balance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Letter sprites indexed by the character minus baseLetter, so every letter of every word must
    /// fall inside this array's range counted from baseLetter.
    /// </summary>
    public Sprite[] alphabet;

    public AudioClip[] Category1;

    public AudioClip[] Category2;

    public AudioClip[] Category3;

    public AudioClip[] Category4;

    public AudioClip[] Category5;

    public AudioClip[] Category6;

    public string[] Category1_words;

    public string[] Category2_words;

    public string[] Category3_words;

    public string[] Category4_words;

    public string[] Category5_words;

    public string[] Category6_words;

    public string Country;

    /// <summary>
    /// Gap between neighbouring tiles, used in every layout offset; placeInputWords sets it to zero
    /// for a passed tour and restores it before returning.
    /// </summary>
    public int fixedDist = 15;

    public Image mainImage;

    public AudioSource mainAudio;

    public GameObject mainImageObjects;

    public GameObject mainAudioObects;

    /// <summary>
    /// Balance written to the coin key by Start only when that key does not yet exist.
    /// </summary>
    public static int startMoney = 500;

    /// <summary>
    /// Template tile cloned for every input slot and output tile; its sprite marks an empty input
    /// slot, and LetterPlaced compares slot sprite names against it.
    /// </summary>
    public GameObject letter;

    public RectTransform inputCanvas;

    public RectTransform outputCanvas;

    public CategoryManager catManager;

    /// <summary>
    /// Per-tour passed flags for the current category, filled by retrieveMemory.
    /// </summary>
    public bool[] isOk;

    public int CategoryID;

    public int TourID;

    public char baseLetter;

    public Text moneyText;

    public int OpenLetterCost;

    public int RemoveLetterCost;

    public GameObject coinsRewardAnim;

    public Text coinsRewardnum;

    public AdManager ads;

    /// <summary>
    /// Counts navigation clicks between interstitial ads.
    /// </summary>
    private int clicks;

    public GameObject removeLetter;

    public GameObject openLetter;

    public audioManager audiomanager;

    public Sprite play, pause;

    public GameObject TourNumeric, CatName;

    /// <summary>
    /// Audio toggle state; runTour resets it to true so the next listenAgain call pauses.
    /// </summary>
    private bool nowStateListen = true;

    public GameObject[] icons, scores, locked;

    public GameObject listening, smiling, angry;

    public int ScoreForCorrectness = 150;

    /// <summary>
    /// Shows an interstitial ad on every tenth call and restarts the count.
    /// </summary>
    public void increaseClicks()
    {
        clicks++;
        if (clicks % 10 == 0) {

            ads.showInterstial();
            clicks = 0;
        }
    }

    /// <summary>
    /// Seeds the coin balance once, so a returning player keeps the balance already stored.
    /// </summary>
    private void Start()
    {
        if (!PlayerPrefs.HasKey(Country + "_money"))
        {
            PlayerPrefs.SetInt(Country + "_money", startMoney);
        }
    }


    /// <summary>
    /// Moves the shown coin count a tenth of the way toward the stored balance each frame. For
    /// example, text 100 and balance 500 give a step of 40, so the text shows 140. When the gap is
    /// below 20, the tenth is under 2, so the step becomes the whole gap and the text lands
    /// exactly. The text must always hold an integer for the parse to succeed.
    /// </summary>
    private void Update()
    {

        int lastValue = int.Parse(moneyText.text);
        int curValue = PlayerPrefs.GetInt(Country + "_money");

        int step = Mathf.Abs(lastValue - curValue) / 10;
        if (step < 2)
        {
            step = Mathf.Abs(lastValue - curValue);
        }

        if (curValue > lastValue)
        {
            lastValue += step;
        }
        else
        {
            lastValue -= step;
        }
        
        moneyText.text = "" + lastValue;
    }

    

    /// <summary>
    /// Hint that reveals one not-yet-opened letter at random, records it, charges OpenLetterCost
    /// and pays the tour reward when the last letter is opened.
    /// </summary>
    public void openALetter()
    {
        // place one of the letter
        string s = string.Empty;
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters"))
        {
            s = PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters");
        }

        string word = catTourWord(CategoryID, TourID);

        // list the opened letters
        List<int> opened = new List<int>();
        string T = string.Empty;
        // The stored string is indices, each followed by '_', so "3_0_" parses to [3, 0]; a
        // trailing number without '_' would be ignored.
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '_')
            {
                opened.Add(int.Parse(T));
                T = string.Empty;
            }
            else
            {
                T += s[i];
            }
        }

        // Both panels are rebuilt first, so previously opened letters are already shown and their
        // tiles already removed before the new letter is chosen.
        placeOutputWords(word);
        placeInputWords(word);


        // find a random letter which is not opened

        word = corrWord(word);

        // Indices refer to the word with spaces removed, so closed positions are counted on that
        // stripped word.
        int closedCount = word.Length - opened.Count;

        int randomIndex = Random.Range(0, closedCount);

        int count = 0, index = -1;
        // Picks the randomIndex-th closed position. For example, with "CAT", opened [1] and
        // randomIndex 1, i=0 takes count 0, i=1 is skipped, and i=2 matches count 1, so index is
        // 2.
        for (int i = 0; i < word.Length; i++)
        {
            bool isOpened = false;
            for (int j = 0; j < opened.Count; j++)
            {
                if (opened[j] == i)
                    isOpened = true;
            }

            if (isOpened)
                continue;

            if (count == randomIndex)
                index = i;

            count++;
        }

        // redraw the input
        count = 0;
        // Destroyed children stay in the hierarchy until the end of the frame, so slots renamed
        // "deleted" by the rebuild are skipped. The remaining slots are counted in word order
        // without spaces, which lines up with index.
        foreach(Transform T1 in inputCanvas)
        {
            if (T1.gameObject.name == "deleted")
                continue;

            if (count == index)
            {
                T1.gameObject.GetComponent<Image>().sprite = alphabet[word[index] - baseLetter];
                T1.gameObject.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                T1.gameObject.GetComponent<Button>().enabled = false;
                break;
            }
            count++;
        }

        // search in output

        foreach (Transform T1 in outputCanvas)
        {
            if (T1.gameObject.name == "deleted")
                continue;

            // Output tiles are named by their letter, so the first tile carrying the revealed
            // letter is removed, keeping the tile count equal to the letters still to be placed.
            if (T1.gameObject.name[0] == word[index])
            {
                T1.gameObject.name = "deleted";
                Destroy(T1.gameObject);
                break;
            }
        }

        // store in memory

        PlayerPrefs.SetInt(Country + "_" + CategoryID + "_" + TourID + "_OpenedLettersNum", (opened.Count + 1));
        // The index is appended in the same "n_" format that the parsing loops read back.
        PlayerPrefs.SetString(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters",  s + index + "_");

        catManager.MoneyDecreased(OpenLetterCost);

        // When no letters are left, the reward is paid here, and updateHelpButtons below marks the
        // tour passed and redraws it.
        int leftLetters = corrWord(catTourWord(CategoryID, TourID)).Length - PlayerPrefs.GetInt(Country + "_" + CategoryID + "_" + TourID + "_OpenedLettersNum");
        if (leftLetters == 0)
        {
            mainAudio.Pause();
            coinsRewardnum.text = "+"+ScoreForCorrectness;
            GameObject animated = Instantiate(coinsRewardAnim, transform);
            animated.active = true;
            Destroy(animated, 1f);
            audiomanager.TourSuccess();
            PlayerPrefs.SetInt(Country + "_money", PlayerPrefs.GetInt(Country + "_money") + ScoreForCorrectness);
        }

        updateHelpButtons();

    }

    /// <summary>
    /// Hint that removes every output tile that is not needed for the answer, stores a flag so the
    /// rebuild keeps them removed, and charges RemoveLetterCost.
    /// </summary>
    public void removeALetter()
    {
        // remove one of the letter
        string s = string.Empty;
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters"))
        {
            s = PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters");
        }

        string word = catTourWord(CategoryID, TourID);
        placeOutputWords(word);
        placeInputWords(word);
        // outputWord holds the letters of every tile created by the rebuild just done, in creation
        // order.
        string decoys = outputWord;

        // Each answer letter blanks out one matching character with '_', so duplicates are
        // consumed one per occurrence. For example, word "AA" and tiles "AXAB" leave "_X_B", and X
        // and B are the decoys.
        for (int i = 0; i < word.Length; i++)
        {
            if (word[i] == ' ')
                continue;

            for(int j=0;j<decoys.Length;j++)
            {
                if(word[i]== decoys[j])
                {
                    string t = string.Empty;
                    for (int k = 0; k < j; k++)
                        t += decoys[k];

                    t += '_';

                    for (int k = j + 1; k < decoys.Length; k++)
                        t += decoys[k];

                    decoys = t;

                    break;
                }
            }
        }

        // For each decoy left, the first live tile with that letter is destroyed and renamed so
        // later matches skip it.
        for (int i = 0; i < decoys.Length; i++)
        {
            if (decoys[i] == '_' || decoys[i] == ' ')
                continue;

            // search in output
            foreach (Transform T1 in outputCanvas)
            {
                if (T1.gameObject.name == "deleted")
                    continue;

                if (T1.gameObject.name[0] == decoys[i])
                {
                    T1.gameObject.name = "deleted";
                    Destroy(T1.gameObject);
                    break;
                }
            }
        }

        // Removal is a single flag, not a list, because placeOutputWords recomputes the decoys
        // from the same deterministic layout.
        PlayerPrefs.SetString(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters", "removed");

        catManager.MoneyDecreased(RemoveLetterCost);

        updateHelpButtons();

    }

    /// <summary>
    /// Sizes the flags by Category1's length, so every category is treated as having that many
    /// tours.
    /// </summary>
    private void retrieveMemory()
    {
        isOk = new bool[Category1.Length];
        for (int i = 0; i < isOk.Length; i++)
        {
            isOk[i] = PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + i) == "passed";
        }
    }

    /// <summary>
    /// Opens the first tour of the category that is not yet passed, or tour 0 when all are passed.
    /// </summary>
    public void startCategory(int catID)
    {
         CategoryID = catID;
         retrieveMemory();
         TourID = 0;

         for (int i = 0; i < isOk.Length; i++)
         {
             if (!isOk[i])
             {
                 TourID = i;
                 break;
             }
         }

        runTour(CategoryID,TourID);
        
    }

    /// <summary>
    /// Wraps from the last tour to tour 0; the tour count comes from Category1 for every category.
    /// </summary>
    public void ClickNext()
    {
        if (Category1.Length == TourID + 1)
        {
            TourID = 0;
        }
        else
        {
            TourID++;
        }

        runTour(CategoryID, TourID);
        increaseClicks();
        
    }

    /// <summary>
    /// Wraps from tour 0 to the last tour; the ad counter is bumped before the move, unlike
    /// ClickNext.
    /// </summary>
    public void ClickPrev()
    {
        increaseClicks();
        if (TourID == 0)
        {
            TourID = Category1.Length - 1;
        }
        else
        {
            TourID--;
        }

        runTour(CategoryID, TourID);
    }

    /// <summary>
    /// Letters of the active output tiles from the latest placeOutputWords call; stays empty for a
    /// passed tour.
    /// </summary>
    string outputWord = string.Empty;

    /// <summary>
    /// Handles a click on either panel: input slots are named by digits, and output tiles by their
    /// letter. After the move it checks whether the slots spell the answer and updates the faces,
    /// the score and the coins.
    /// </summary>
    public void LetterPlaced(Button button)
    {
        // A passed tour ignores all tile clicks.
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
            return;

        // change in the input image
        if (button.name[0] >= '0' && button.name[0] <= '9')
        {
            //pressed in input

            // change the puting string in input 
            // make button active
            // change the image

            // finding the image with same string

            Transform[] loadedObjects = outputCanvas.gameObject.GetComponentsInChildren<Transform>(true);
            // The search includes inactive children because placed output tiles are only hidden,
            // not destroyed, and a matching hidden tile is shown again. This relies on a letter
            // sprite's name equalling the tile name.
            foreach (var temp in loadedObjects)
            {
                // A slot that still shows the template matches no hidden tile, so clicking an
                // empty slot changes nothing.
                if (!temp.gameObject.active && button.gameObject.GetComponent<Image>().sprite.name == temp.name)
                {
                    temp.gameObject.active = true;
                    button.gameObject.GetComponent<Image>().sprite = letter.GetComponent<Image>().sprite;
                    button.gameObject.GetComponent<Image>().color = letter.GetComponent<Image>().color;
                    break;
                }
            }
        }

        else
        {
            // pressed in the output

            // find the activation of the input by a empty button in input
            // change the image , color, button enable

            foreach (Transform transform in inputCanvas.transform)
            {
                // Fills the first empty slot; opened-letter slots have their Button disabled and
                // are passed over.
                if (transform.gameObject.GetComponent<Button>().enabled && transform.gameObject.GetComponent<Image>().sprite.name == letter.GetComponent<Image>().sprite.name)
                {
                    transform.gameObject.GetComponent<Image>().sprite = button.GetComponent<Image>().sprite;
                    transform.gameObject.GetComponent<Image>().color = button.GetComponent<Image>().color;
                    button.gameObject.active = false;
                    break;
                }
            }
        }


        // check if full of string and correct
        // if full then incorrect

        string now = string.Empty;
        // Set when any slot still shows the template sprite, that is, when the answer is not yet
        // complete.
        bool onlyDefault = false;

        foreach (Transform transform in inputCanvas.transform)
        {
            if (transform.gameObject.GetComponent<Image>().sprite.name == letter.GetComponent<Image>().sprite.name)
                onlyDefault = true;

            now += transform.gameObject.GetComponent<Image>().sprite.name;
        }

        // The slots spell the answer through their sprite names concatenated in order, compared
        // with the word without spaces.
        if (!onlyDefault && now== corrWord(catTourWord(CategoryID,TourID)))
        {
            PlayerPrefs.SetString(Country + "_" + CategoryID + "_" + TourID, "passed");

            placeInputWords(catTourWord(CategoryID, TourID));
            changeOutputColor(new Color32(253, 196, 125, 150));

            removeLetter.GetComponent<Button>().interactable = false;
            openLetter.GetComponent<Button>().interactable = false;

            // Counts passed tours 0 to 14 of this category for the "n/15" score label.
            int numwords = 0;
            for (int i = 0; i < 15; i++)
            {
                string keyname = Country + "_" + CategoryID.ToString() + "_" + i.ToString();
                if (PlayerPrefs.HasKey(keyname) && PlayerPrefs.GetString(keyname) == "passed")
                {
                    numwords++;
                }
            }

            scores[CategoryID].GetComponent<Text>().text = numwords + "/15";
            //done passed

            mainAudio.Pause();
            audiomanager.TourSuccess();
            // Only the stored balance is raised; Update then animates the shown count toward it.
            PlayerPrefs.SetInt(Country + "_money", (PlayerPrefs.GetInt(Country + "_money") + ScoreForCorrectness));
            coinsRewardnum.text = "+" + ScoreForCorrectness;
            GameObject animated = Instantiate(coinsRewardAnim, transform);
            animated.active = true;
            Destroy(animated, 1f);

            smiling.active = true;
            angry.active = false;
            listening.active = false;
        }
        else if (!onlyDefault) {
            // All slots are filled but wrong. While any slot is empty, the faces stay as they are.
            angry.active = true;
            smiling.active = false;
            listening.active = false;
        }

    }

    /// <summary>
    /// Toggles the clip between playing and paused and swaps the face and the button sprite to
    /// match.
    /// </summary>
    public void listenAgain()
    {
        nowStateListen = !nowStateListen;
        if (nowStateListen)
        {
            listening.active = true;
            smiling.active = false;
            angry.active = false;
            mainAudio.UnPause();
            mainAudio.gameObject.GetComponent<Image>().sprite = play;
        }
        else
        {
            listening.active = false;
            smiling.active = false;
            angry.active = true;
            mainAudio.Pause();
            mainAudio.gameObject.GetComponent<Image>().sprite = pause;
        }
    }

    /// <summary>
    /// Strips spaces, so "CAT DOG" becomes "CATDOG"; every letter index stored in PlayerPrefs
    /// refers to this form.
    /// </summary>
    string corrWord(string x)
    {
        string T = string.Empty;
        for (int i = 0; i < x.Length; i++)
            if (x[i] != ' ')
                T += x[i];

        return T;
    }

    /// <summary>
    /// Sets the interactable state of both hint buttons from the tour's stored state. When every
    /// letter has been opened, it also marks the tour passed, updates the score and redraws the
    /// tour as solved.
    /// </summary>
    void updateHelpButtons()
    {
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
        {
                removeLetter.GetComponent<Button>().interactable = false;
                openLetter.GetComponent<Button>().interactable = false;
        }
        else
        {
                removeLetter.GetComponent<Button>().interactable = true;
                openLetter.GetComponent<Button>().interactable = true;
        }

        // The removal hint can be used once per tour.
        if (PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters") == "removed")
        {
            removeLetter.GetComponent<Button>().interactable = false;
        }

        // Without the count key, GetInt yields 0, so any non-empty word leaves letters and nothing
        // happens here.
        int leftLetters = corrWord(catTourWord(CategoryID, TourID)).Length - PlayerPrefs.GetInt(Country + "_" + CategoryID + "_" + TourID + "_OpenedLettersNum");
        if (leftLetters == 0)
        {
            openLetter.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetString(Country + "_" + CategoryID + "_" + TourID, "passed");

            int numwords = 0;
            for (int i = 0; i < 15; i++)
            {
                string keyname = Country + "_" + CategoryID.ToString() + "_" + i.ToString();
                if (PlayerPrefs.HasKey(keyname) && PlayerPrefs.GetString(keyname) == "passed")
                {
                    numwords++;
                }
            }

            scores[CategoryID].GetComponent<Text>().text = numwords + "/15";
          
            placeInputWords(catTourWord(CategoryID, TourID));
            changeOutputColor(new Color32(253, 196, 125, 150));

            removeLetter.GetComponent<Button>().interactable = false;
            openLetter.GetComponent<Button>().interactable = false;
         
        }

        // The money checks run last so they override any earlier enabling.
        if (PlayerPrefs.GetInt(Country + "_money") < RemoveLetterCost)
        {
            removeLetter.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt(Country + "_money") < OpenLetterCost)
        {
            openLetter.GetComponent<Button>().interactable = false;
        }

    }

    /// <summary>
    /// Shows a tour: labels, hint buttons, the clip and face, then both panels. The passed-state
    /// keys here and in the placing methods are read from the CategoryID and TourID fields, so the
    /// arguments must match those fields, as every caller here ensures.
    /// </summary>
    public void runTour(int catID, int tourID)
    {
        Debug.Log(catID + " " + tourID);

        // The label uses the TourID field and shows it one-based.
        TourNumeric.GetComponent<Text>().text = "Tour "+(1+TourID).ToString();
        CatName.GetComponent<Text>().text = catManager.CatNames[catID];

        updateHelpButtons();

        mainAudioObects.active = true;
        mainImageObjects.active = false;

        // catTourClip returns null for a category outside 0 to 5.
        mainAudio.clip = catTourClip(catID, tourID);
        mainAudio.Play();
        mainAudio.gameObject.GetComponent<Image>().sprite = play;
        nowStateListen = true;

        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
        {
            smiling.active = true;
            angry.active = false;
            listening.active = false;
        }
        else
        {
            smiling.active = false;
            angry.active = false;
            listening.active = true;

        }

         // The input is placed before the output, as openALetter also does.
         placeInputWords(catTourWord(catID, tourID));
         placeOutputWords(catTourWord(catID,tourID));
    }

    /// <summary>
    /// Fades every output tile and disables its Button, used once a tour is solved.
    /// </summary>
    void changeOutputColor(Color col)
    {
        foreach(Transform transform in outputCanvas.transform)
        {
            transform.GetComponent<Image>().color = col;
            transform.GetComponent<Button>().enabled = false;
        }

    }

    /// <summary>
    /// Rebuilds up to 16 output tiles in two rows of 8: the word's letters plus filler letters
    /// shuffled by a seed taken from the word. Tiles for opened letters, and removed decoys if
    /// flagged, are then removed again.
    /// </summary>
    void placeOutputWords(string word)
    {
        // Old tiles are renamed before Destroy because destruction is deferred to the end of the
        // frame, and later loops skip the name "deleted".
        foreach (Transform transform in outputCanvas.transform)
        {
            transform.gameObject.name = "deleted";
            Destroy(transform.gameObject);
        }

        // Pool of letters still to place, counted per alphabet index.
        int[] freq = new int[alphabet.Length];

        // The seed depends only on the word, so the same tour always gives the same layout. The
        // hint methods need this, since they rebuild the panel and match tiles by letter.
        int seed = 0;

        for (int i = 0; i < word.Length; i++)
        {
            seed = (seed * 26 + word[i]) % 10003;
        }

        int letterCount = 0;

        // A passed tour does not add its answer letters to the pool, so only filler tiles are
        // drawn.
        for (int i = 0; i < word.Length; i++)
        {
            if (word[i] != ' ')
            {
                letterCount++;
                if(!PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) || !(PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed"))
                    freq[word[i] - baseLetter]++;
            }

        }

        // Filler brings the pool to 16 letters; each pick steps the seed with the same fixed
        // recurrence.
        for (int i = 0; i < 16 - letterCount; i++)
        {
            freq[seed % alphabet.Length]++;
            seed = (seed * 29 + 17) % 10003;
        }

        letter.GetComponent<Button>().enabled = true;
        float width = outputCanvas.GetComponent<RectTransform>().rect.width;
        float height = outputCanvas.GetComponent<RectTransform>().rect.height;

        float twidht = letter.GetComponent<RectTransform>().rect.width;
       

        // Total width of one row: 8 tiles and 7 gaps. For example, width 800, tile 80 and gap 15
        // give 745, so tile 0 sits at 27.5 + 40 - 400 = -332.5 before the -25 shift.
        float sizeTemp = twidht * 8 + 7 * fixedDist;
        outputWord = string.Empty;

        for (int i = 0; i < 8; i++)
        {
            GameObject temp = Instantiate(letter, outputCanvas);
            temp.active = true;
            // fixedDist/2 later in the position is integer division, so a gap of 15 contributes 7.
            float offset = ((width - sizeTemp) / 2) + (twidht / 2) + (twidht + fixedDist) * i;
            offset = offset - width / 2;

            temp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            temp.GetComponent<RectTransform>().offsetMax = new Vector2(twidht, twidht);
            temp.transform.localPosition += new Vector3((offset - 25), -25 - height * 1 /15 + twidht / 2 + fixedDist/2, 0);

            // Picks a position in the pool, listed letter by letter in alphabet order. For
            // example, with A:2 and B:1 the order is A, A, B, and placing 2 selects B.
            int placing = seed % (13 - i);
            seed = (seed * 29 + 17) % 10003;

            int value = 0;

            char alpha = '-';

            // The loop does not stop at a match, so alpha ends as the letter at exactly position
            // placing, or '-' when placing is past the pool's end.
            for (int j = 0; j < alphabet.Length; j++)
            {
                for (int k = 0; k < freq[j]; k++)
                {
                    if (placing == value)
                    {
                        alpha = (char)(baseLetter + j);
                    }
                    value++;
                }
            }

            // alpha found

            if (alpha == '-')
            {
                // A tile with no letter is discarded, which is how a smaller pool gives fewer
                // tiles.
                Destroy(temp);
            }
            else
            {
                // The picked letter leaves the pool so it is not drawn twice.
                freq[alpha - baseLetter]--;
                temp.GetComponent<Image>().sprite = alphabet[alpha - baseLetter];
                // A passed tour's tiles are faded, inert and left out of outputWord.
                if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
                {
                    temp.GetComponent<Image>().color = new Color32(253, 196, 125, 150);
                    temp.GetComponent<Button>().enabled = false;
                }
                else
                {
                    temp.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                    outputWord += alpha;
                }

                string s = string.Empty;
                s += alpha;
                // The single-letter name is what openALetter, removeALetter and LetterPlaced match
                // tiles on.
                temp.gameObject.name = s;
            }
        }

        // 2nd row
        for (int i = 0; i < 8; i++)
        {
            GameObject temp = Instantiate(letter, outputCanvas);
            temp.active = true;
            float offsets = ((width - sizeTemp) / 2) + (twidht / 2) + (twidht + fixedDist) * i;
            offsets = offsets - width / 2;

            temp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            temp.GetComponent<RectTransform>().offsetMax = new Vector2(twidht, twidht);
            temp.transform.localPosition += new Vector3((offsets - 25), -25 - height * 1 / 15 - twidht / 2 - fixedDist/2, 0);

            int placing = 0;

            // The second row narrows the range from 6 downward; for position 6 the pick is fixed
            // at 0.
            if(i==6)
            {
                placing = 0;
            }
            else
            {
                placing = seed % (6 - i);
            }
            
            seed = (seed * 29 + 17) % 10003;

            int value = 0;

            char alpha = '-';

            for (int j = 0; j < alphabet.Length; j++)
            {
                for (int k = 0; k < freq[j]; k++)
                {
                    if (placing == value)
                    {
                        alpha = (char)(baseLetter + j);
                    }
                    value++;
                }
            }

            // alpha found

            if (alpha == '-')
            {
                Destroy(temp);
            }
            else
            {
                freq[alpha - baseLetter]--;
                temp.GetComponent<Image>().sprite = alphabet[alpha - baseLetter];
                if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
                {
                    temp.GetComponent<Image>().color = new Color32(253, 196, 125, 150);
                    temp.GetComponent<Button>().enabled = false;
                }
                else
                {
                    outputWord += alpha;
                    temp.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                }

                string s = string.Empty;
                s += alpha;
                temp.gameObject.name = s;
            }
        }

        // opening the already opened letters
        string s1 = string.Empty;
        // Opened letters already sit in the input slots, so one matching tile per opened index is
        // removed here.
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters"))
        {
            s1 = PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters");
        }

        // list the opened letters
        List<int> opened = new List<int>();
        string T = string.Empty;
        for (int i = 0; i < s1.Length; i++)
        {
            if (s1[i] == '_')
            {
                opened.Add(int.Parse(T));
                T = string.Empty;
            }
            else
            {
                T += s1[i];
            }
        }

        for (int j = 0; j < opened.Count; j++)
        {
            foreach (Transform T1 in outputCanvas)
            {
                if (T1.gameObject.name == "deleted")
                    continue;

                // The activity check leaves hidden tiles, those already placed by the player,
                // alone.
                if (T1.gameObject.active && T1.gameObject.name[0] == corrWord(word)[opened[j]])
                {
                    T1.gameObject.name = "deleted";
                    Destroy(T1.gameObject);

                    break;
                }
            }
        }

        // erase the removed
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters") && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_RemovedLetters") == "removed")
        {
            // Recomputes the decoys the same way removeALetter does, so the removal persists
            // across rebuilds.
            string decoys = outputWord;

            for (int i = 0; i < word.Length; i++)
            {
                for (int j = 0; j < decoys.Length; j++)
                {
                    if (word[i] == decoys[j])
                    {
                        string t = string.Empty;
                        for (int k = 0; k < j; k++)
                            t += decoys[k];

                        t += '_';

                        for (int k = j + 1; k < decoys.Length; k++)
                            t += decoys[k];

                        decoys = t;

                        break;
                    }
                }
            }

            for (int i = 0; i < decoys.Length; i++)
            {
                if (decoys[i] == '_' || decoys[i] == ' ')
                    continue;

                // search in output
                foreach (Transform T1 in outputCanvas)
                {
                    if (T1.gameObject.name == "deleted")
                        continue;

                    if (T1.gameObject.name[0] == decoys[i])
                    {
                        T1.gameObject.name = "deleted";
                        Destroy(T1.gameObject);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the answer slots: one row, or two rows split at the last space in the word. A
    /// passed tour shows the answer in touching slots, and otherwise opened letters are painted in
    /// and locked.
    /// </summary>
    void placeInputWords(string word)
    {
        foreach(Transform transform in inputCanvas.transform)
        {
            transform.gameObject.name = "deleted";
            Destroy(transform.gameObject);
        }

        bool shifted = false;
        int splitIndex = 0;
        // The loop keeps the last space it finds, so with several spaces the first row holds
        // everything before the final one.
        for(int i=0;i<word.Length;i++)
        {
            if(word[i]==' ')
            {
                shifted = true;
                splitIndex = i;
            }
        }

        if (!shifted)
            splitIndex = word.Length;

        // fixedDist is saved because a passed tour lays slots with no gap, and it must be restored
        // for the output panel.
        int temp = fixedDist;

        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
        {
            // The template's Button is disabled before cloning, so every slot cloned for a passed
            // tour is inert.
            fixedDist = 0;
            inputCanvas.GetComponent<Image>().enabled = false;
            letter.GetComponent<Button>().enabled = false;
            angry.active = false;
            smiling.active = true;
            listening.active = false;
        }
        else
        {
            inputCanvas.GetComponent<Image>().enabled = true;
            letter.GetComponent<Button>().enabled = true;
        }

        if(!shifted)
        {

            float widht = inputCanvas.GetComponent<RectTransform>().rect.width;

            float twidht = letter.GetComponent<RectTransform>().rect.width;

            // Centres the row: splitIndex slots and splitIndex-1 gaps, the same offset formula as
            // the output rows.
            float sizeTemp = twidht * splitIndex + (splitIndex - 1) * fixedDist;

            for (int i = 0; i < splitIndex; i++)
            {
                GameObject lettertemp = Instantiate(letter, inputCanvas);

                if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
                {
                    lettertemp.gameObject.GetComponent<Image>().sprite = alphabet[word[i] - baseLetter];
                    lettertemp.gameObject.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                }

                lettertemp.active = true;
                
                float offset = ((widht - sizeTemp) / 2) + (twidht / 2) + (twidht + fixedDist) * i;
                offset = offset - widht / 2;

                


                lettertemp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                lettertemp.GetComponent<RectTransform>().offsetMax = new Vector2(twidht, twidht);
                lettertemp.transform.localPosition += new Vector3((offset-25), -25 , 0);

                // Digit names mark these as input slots for LetterPlaced; in two-row words the
                // second row restarts at 0.
                lettertemp.name = "" + i;

            }
        }
        else
        {
            float widht = inputCanvas.GetComponent<RectTransform>().rect.width;

            float twidht = letter.GetComponent<RectTransform>().rect.width;

            float sizeTemp = twidht * splitIndex + (splitIndex - 1) * fixedDist;

            for (int i = 0; i < splitIndex; i++)
            {
                GameObject lettertemp = Instantiate(letter, inputCanvas);

                if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
                {
                    lettertemp.gameObject.GetComponent<Image>().sprite = alphabet[word[i] - baseLetter];
                    lettertemp.gameObject.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                }

                lettertemp.active = true;

                float offset = ((widht - sizeTemp) / 2) + (twidht / 2) + (twidht + fixedDist) * i;
                offset = offset - widht / 2;

                lettertemp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                lettertemp.GetComponent<RectTransform>().offsetMax = new Vector2(twidht, twidht);
                lettertemp.transform.localPosition += new Vector3((offset - 25), -25 + twidht/2 + fixedDist/2, 0);

                lettertemp.name = "" + i;

            }


            // The second row holds the characters after the split space, so "AB CD" gives 2 slots
            // reading word[3] and word[4].
            sizeTemp = twidht * (word.Length - splitIndex - 1) + (word.Length - splitIndex - 1 - 1) * fixedDist;
            for (int i = 0; i <  word.Length - splitIndex -1; i++)
            {
                GameObject lettertemp = Instantiate(letter, inputCanvas);

                if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID) && PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID) == "passed")
                {
                    lettertemp.gameObject.GetComponent<Image>().sprite = alphabet[word[i+splitIndex+1] - baseLetter];
                    lettertemp.gameObject.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                }

                lettertemp.active = true;

                float offset = ((widht - sizeTemp) / 2) + (twidht / 2) + (twidht + fixedDist) * i;
                offset = offset - widht / 2;

                lettertemp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                lettertemp.GetComponent<RectTransform>().offsetMax = new Vector2(twidht, twidht);
                lettertemp.transform.localPosition += new Vector3((offset - 25), -25 - twidht/2 - fixedDist/2, 0);

                lettertemp.name = "" + i;

            }

        }

        // The gap is restored before the opened letters are painted, and that step needs no
        // spacing.
        fixedDist = temp;

        // open the opened letters
        string s1 = string.Empty;
        if (PlayerPrefs.HasKey(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters"))
        {
            s1 = PlayerPrefs.GetString(Country + "_" + CategoryID + "_" + TourID + "_OpenedLetters");
        }

        // list the opened letters
        List<int> opened = new List<int>();
        string T = string.Empty;
        for (int i = 0; i < s1.Length; i++)
        {
            if (s1[i] == '_')
            {
                opened.Add(int.Parse(T));
                T = string.Empty;
            }
            else
            {
                T += s1[i];
            }
        }

        // Live slots are counted row by row in word order, so the n-th one matches index n of the
        // word without spaces; renamed slots from the clear step are skipped.
        for (int i = 0; i < opened.Count; i++)
        {
            int count = 0;
            foreach (Transform T1 in inputCanvas)
            {
                if (T1.gameObject.name=="deleted")
                    continue;

                if (count == opened[i])
                {
                    T1.gameObject.GetComponent<Image>().sprite = alphabet[corrWord(word)[opened[i]] - baseLetter];
                    T1.gameObject.GetComponent<Image>().color = new Color32(255, 164, 0, 255);
                    T1.gameObject.GetComponent<Button>().enabled = false;
                    break;
                }
                count++;
            }
        }


    }

    /// <summary>
    /// Maps category 0 to 5 onto Category1 to Category6; any other ID gives null.
    /// </summary>
    AudioClip catTourClip(int catID,int tourID)
    {

        if (catID == 0)
        {
            return Category1[tourID];
        }
        else if (catID == 2)
        {
            return Category3[tourID];
        }
        else if (catID == 4)
        {
            return Category5[tourID];
        }

        else if (catID == 1)
        {
            return Category2[tourID];
        }
        else if (catID == 3)
        {
            return Category4[tourID];
        }
        else if (catID == 5)
        {
            return Category6[tourID];
        }

        return null;
    }

    /// <summary>
    /// Same mapping for the answer words; the tour index must be within that category's array.
    /// </summary>
    string catTourWord(int catID, int tourID)
    {

        if (catID == 0)
        {
            return Category1_words[tourID];
        }
        else if (catID == 1)
        {
            return Category2_words[tourID];
        }
        else if (catID == 2)
        {
            return Category3_words[tourID];
        }
        else if (catID == 3)
        {
            return Category4_words[tourID];
        }
        else if (catID == 4)
        {
            return Category5_words[tourID];
        }
        else if (catID == 5)
        {
            return Category6_words[tourID];
        }
        return null;
    }


}
