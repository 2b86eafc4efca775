/*
 * Result screen: OnEnable shows the score and top score, with extra sounds for a new best, and
 * calls Update at once. Update lays out up to three info labels (free gift timer, donuts still
 * needed for the prize, video timer) in slot positions captured in Awake and tells labelsAnimator
 * how many are visible. It then picks the universal button as the first enabled ResultScreenButton
 * child in enum order, shows only that child, and may show a tutorial overlay in place of the
 * restart button until a stored per-type click count reaches its limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultScreen : IScreen
{
    [SerializeField]
    private UILabel scoreTxt;
    [SerializeField]
    private FormatLabel topScoreTxt;

    [Space(10)]
    [SerializeField]
    private Animator labelsAnimator;
    [SerializeField]
    private GameObject freeGiftTimerGroup;
    [SerializeField]
    private GameObject collectDotunsGroup;
    [SerializeField]
    private GameObject earnDotunsGroup;

    [Space(10)]
    [SerializeField]
    private Animator positonResultAnimator;

    [SerializeField]
    private UIButton universalBtn;
    [SerializeField]
    private UIButton restartBtn;

    [Header("Tutorial")]
    [Space(10)]
    [SerializeField]
    private Animator tutorialPressBtn;
    [SerializeField]
    private GameObject fakeRestartBtn;

    /// <summary>
    /// Entries are matched to the chosen button by type; Find uses the first entry with that type.
    /// </summary>
    [SerializeField]
    private List<TutorialBtnData> tutorialData = new List<TutorialBtnData>();
    private TutorialBtnData currentTutorial;

    /// <summary>
    /// Counts tutorial clicks in CachedKeyValueStorage under a key built from the button type; with
    /// num = 2, needShow holds while the stored count is 0 or 1 and stops after the second
    /// WasShowed.
    /// </summary>
    [System.Serializable]
    private class TutorialBtnData
    {
        public ResultScreenButton.ButtonType btnType;

        [SerializeField]
        private int num;

        public string name { get { return "ResultTutorialBtn_" + btnType.ToString(); } }
        public int showedNum { get { return CachedKeyValueStorage.GetInt(name); } }
        public bool needShow { get { return showedNum < num; } }

        public void WasShowed()
        {
            CachedKeyValueStorage.SetInt(name, showedNum + 1);
        }
    }

    private List<ResultScreenButton> buttonsList = new List<ResultScreenButton>();
    private List<Vector3> localLabelPositions = new List<Vector3>();

    private void Awake()
    {
        restartBtn.onClick.Add(new EventDelegate(() => { StartCoroutine(WaitAndRestart()); }));

        universalBtn.gameObject.SetActive(true);
        universalBtn.onClick.Add(new EventDelegate(UniversalButtonClick));
        // Inactive children are included, since at most one child is active at a time.
        foreach (var btn in universalBtn.gameObject.GetComponentsInChildren<ResultScreenButton>(true))
        {
            buttonsList.Add(btn);
        }

        // These are slot positions filled in order of visibility, not fixed places per label:
        // whichever label is visible first takes the first slot.
        localLabelPositions.Add(freeGiftTimerGroup.transform.localPosition);
        localLabelPositions.Add(collectDotunsGroup.transform.localPosition);
        localLabelPositions.Add(earnDotunsGroup.transform.localPosition);
    }

    private IEnumerator WaitAndRestart()
    {
        yield return new WaitForSeconds(0.3f);
        ScreenButton.SetScreen(ScreenType.MainAndRestart);
    }

    private void OnEnable()
    {
        int score = GamePlay.score;
        bool newResult = GamePlay.isBestResult;

        if (newResult)
        {
            sound.PlaySound(SoundEffect.MenuNewBestAppear);
            sound.PlaySound(SoundEffect.MenuClickShare);
        }

        scoreTxt.text = score.ToString();
        topScoreTxt.text = PlayerProfile.instance.TopScore.ToString();
        // Runs the layout at once so the first frame already shows the right labels and button.
        Update();
    }

    private ResultScreenButton GetCurrentUniversalButton()
    {
        // Scanning in enum order makes the enum's order the priority: WinPrize wins over
        // QuestRewardEnable, and so on down to the timer types.
        for (ResultScreenButton.ButtonType i = ResultScreenButton.ButtonType.None; i < ResultScreenButton.ButtonType.Last; ++i)
        {
            var currentType = i;
            // Find runs immediately, so each type costs one scan of buttonsList.
            var btn = buttonsList.Find(b => b.type == currentType);

            if (btn != null && btn.isEnable)
            {
                return btn;
            }
        }

        return null;
    }

    private void UniversalButtonUpdate()
    {
        var getBtn = GetCurrentUniversalButton();
        bool notNull = (getBtn != null);

        universalBtn.gameObject.SetActive(notNull);

        TutorialBtnData showBtn = (notNull) ? tutorialData.Find(a => a.btnType == getBtn.type) : null;
        SetTutorial(showBtn);

        // Only on a change, the animator is advanced by 100 seconds at once so the layout jumps to
        // its new state in this frame.
        if (notNull != positonResultAnimator.GetBool("ButtonOn"))
        {
            positonResultAnimator.SetBool("ButtonOn", notNull);
            positonResultAnimator.Update(100.0f);
        }


        for (int i = 0;i< buttonsList.Count;++i)
        {
            var btn = buttonsList[i];
            bool val = (notNull) && btn.type == getBtn.type;
            // SetActive is called only on a change; disabling a child that was never clicked makes
            // ResultScreenButton run OnSkip.
            if (btn.gameObject.activeSelf != val)
            {
                btn.gameObject.SetActive(val);
            }
        }
    }

    private void UniversalButtonClick()
    {
        var getBtn = GetCurrentUniversalButton();

        // Clicks always go to the button chosen now; the tutorial count rises only while a
        // tutorial is shown, because currentTutorial is null otherwise.
        if (getBtn)
        {
            getBtn.NotificationOnClick();

            if (currentTutorial != null)
            {
                currentTutorial.WasShowed();
            }
        }
    }

    private void Update()
    {
        // Counts visible labels and indexes localLabelPositions; at most three labels match the
        // three stored slots.
        int num = 0;

        // FreeGift
        {
            var timerTxt = freeGiftTimerGroup.GetComponentInChildren<FormatLabel>(true);
            // The free gift timer is shown while the gift exists but is not yet available.
            bool needActive = (PlayerFreeGift.instance) && !PlayerFreeGift.instance.isEnableGift;
            freeGiftTimerGroup.SetActive(needActive);
            if (needActive)
            {
                freeGiftTimerGroup.transform.localPosition = localLabelPositions[num];
                ++num;

                timerTxt.text = PlayerFreeGift.instance.ToStringTimer();
            }
        }


        // Prize
        {
            bool needActive = (PlayerPrize.donutsNeededForPrize > 0);
            collectDotunsGroup.SetActive(needActive);
            if (needActive)
            {
                collectDotunsGroup.transform.localPosition = localLabelPositions[num];
                ++num;

                var txt = collectDotunsGroup.GetComponentInChildren<FormatLabel>();
                txt.text = PlayerPrize.donutsNeededForPrize.ToString();
            }
        }

        // Video
        {
            // The video timer needs the reward to be unavailable and a video to be available as
            // well.
            bool needActive = (PlayerRewardVideo.instance && !PlayerRewardVideo.instance.isEnableGift && RewardedVideoManager.isVideoAvailable);
            earnDotunsGroup.SetActive(needActive);
            if (needActive)
            {
                earnDotunsGroup.transform.localPosition = localLabelPositions[num];
                ++num;

                var txt = earnDotunsGroup.GetComponentInChildren<FormatLabel>();
                txt.text = PlayerRewardVideo.instance.ToStringTimer();
            }
        }

        labelsAnimator.SetInteger("labelsNum", num);

        UniversalButtonUpdate();
    }

    /// <summary>
    /// Goes straight to the EarnVideo child's click path whichever button is visible, marking it
    /// clicked so it logs no skip when hidden.
    /// </summary>
    public void ShowVideo()
    {
        var earnVideoButton = buttonsList.Find(b => b.type == ResultScreenButton.ButtonType.EarnVideo);
        earnVideoButton.NotificationOnClick();
    }

    private void SetTutorial(TutorialBtnData data)
    {
        //tutorial
        bool showTutorial = (data != null) ? data.needShow : false;
        // While a tutorial shows, the fake restart and the press animation replace the real
        // restart button, and currentTutorial is set only in that case.
        fakeRestartBtn.gameObject.SetActive(showTutorial);
        tutorialPressBtn.gameObject.SetActive(showTutorial);
        restartBtn.gameObject.SetActive(!showTutorial);
        currentTutorial = showTutorial ? data : null;
    }
}
