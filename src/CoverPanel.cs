/*
 * Drives the cover and character-select screen as a BasePanel: the panel manager calls onEnter,
 * onPause, onResume and onExit, and onEnter runs ShowPanel to reset every button to hidden and
 * fade the panel in. From there the Click_ handlers, wired to UI buttons, open the item menu, the
 * setup sub-menu, the terms panel, the character list and the candy shop, and animate each with
 * DOTween fades, slides and delays. Shared state is the persisted GameDataManager.gameParam record
 * (candy, unlocks, sound and ads flags), saved through writeData after each change, plus three
 * private toggles for which sub-view is open. Purchases and restores go through
 * BillingServerManager, which reports back asynchronously through removeAdsR and restoreR.
 * GameManager.get.CurState picks the branch: state 0 uses the item menu, state 3 goes straight to
 * character selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CoverPanel : BasePanel {
    /// <summary>
    /// Cached in Start and used only by the lifecycle overrides, which do nothing while it is still
    /// null; ShowPanel and the click handlers fetch the CanvasGroup again instead of using this
    /// field.
    /// </summary>
    private CanvasGroup canvasG;

    /// <summary>
    /// The toggle button for the item menu; its scale sign and rotation double as the open or
    /// closed marker (y scale -0.5 when open, +0.5 when closed, 150 degrees while the select panel
    /// is showing).
    /// </summary>
    public GameObject ItemButton;
    public GameObject RolerButton;
    public GameObject RankButton;
    public GameObject SafeButton;
    public GameObject SetupButton;
    public GameObject SafePanel;
    public GameObject StaffPanel;
    public GameObject SelectPanel;
    /// <summary>
    /// Parent of the character tiles; its children must be named "0", "1", "2" and so on, because
    /// both Click_RolerButton and Click_RolerByView look tiles up by their index as a string.
    /// </summary>
    public GameObject Select_RolerContent;
    /// <summary>
    /// Holds a child named "Text" whose content must stay an integer string, because
    /// updateSugerInSugerInfo parses it as the start value of its count animation.
    /// </summary>
    public GameObject Select_SugerInfoPanel;
    /// <summary>
    /// Slides in and out against Select_RolerContent along x (0 when shown, 800 when hidden); its
    /// CanvasGroup is made non-interactable while a candy purchase is pending.
    /// </summary>
    public GameObject Select_BuySugerContent;

    public GameObject MusicButton;
    public GameObject SoundButton;
    public GameObject StaffButton;
    public GameObject RebuyButton;
    public GameObject RemoveAdsButton;

    /// <summary>
    /// Toggle for the candy shop view; its sprite becomes Suger_N while the shop is shown and
    /// Suger_Y while the character list is shown.
    /// </summary>
    public GameObject SugerBugButton;

    /// <summary>
    /// Sprite pairs for the on and off states of the sound and music flags in gameParam.
    /// </summary>
    public Sprite Sound_Y;
    public Sprite Sound_N;
    public Sprite Music_Y;
    public Sprite Music_N;

    /// <summary>
    /// Shop-toggle sprites: Suger_Y is used while the character list is visible, Suger_N while the
    /// candy shop is visible.
    /// </summary>
    public Sprite Suger_Y;
    public Sprite Suger_N;

    /// <summary>
    /// True while the item menu (role, rank, safe and setup buttons) is open in state 0; ShowPanel
    /// resets it, and state 3 closing clears it.
    /// </summary>
    private bool _isShowItem;
    /// <summary>
    /// True while the setup sub-menu (music, sound, staff, rebuy and remove-ads) is expanded;
    /// flipped by Click_SetupButton and reset when the item menu reopens.
    /// </summary>
    private bool _isShowSetup;
    /// <summary>
    /// True only after the shop slide finishes, so during the 0.5 second slide it still holds the
    /// old value; while true, Click_RolerByView ignores taps on character tiles.
    /// </summary>
    private bool _isShowBuy;

    // Use this for initialization
    void Start() {
        // Lazily caches the CanvasGroup; if onEnter fires before Start, ShowPanel still works
        // because it calls GetComponent itself, and only the final alpha and raycast lines are
        // skipped.
        if (canvasG == null) {
            canvasG = GetComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// Hands control back to UIManager by popping this panel off its stack; Click_Play uses it as
    /// the OnComplete of the one-second fade-out.
    /// </summary>
    public void OnClosePanel() {
        UIManager.Instance.popPanel();
    }

    public void OnPushPanel(string type) {
        // The button passes the enum member name as a string; Enum.Parse is case-sensitive here
        // and throws ArgumentException if the text does not match a UIPanelType name.
        UIPanelType panelType = (UIPanelType)Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(panelType);
    }

    /// <summary>
    /// When another panel is pushed on top, this one stays visible but stops taking raycasts, so
    /// clicks pass to the new top panel.
    /// </summary>
    public override void onPause() {
        if (canvasG == null)
            return;
        canvasG.blocksRaycasts = false;
    }

    /// <summary>
    /// Fully hides the panel when popped: no raycasts, alpha 0 and the GameObject deactivated;
    /// ShowPanel reactivates it on the next onEnter.
    /// </summary>
    public override void onExit() {
        if (canvasG == null)
            return;
        canvasG.blocksRaycasts = false;
        canvasG.alpha = 0;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores input and full opacity when the panel above is popped, without replaying the
    /// ShowPanel intro.
    /// </summary>
    public override void onResume() {
        if (canvasG == null)
            return;
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }

    /// <summary>
    /// ShowPanel runs first, so its own fade from alpha 0 is set up before this method sets alpha 1
    /// and raycasts on the cached group; both touch the same CanvasGroup component.
    /// </summary>
    public override void onEnter() {
        ShowPanel();
        if (canvasG == null)
            return;
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Resets the screen to its intro state on every enter, whether from a new game or from inside
    /// play. Every menu button is made transparent and deactivated, sub-panels are closed, and the
    /// whole CanvasGroup is set to alpha 0 and non-interactable so nothing can be clicked mid-fade.
    /// Interaction is switched back on only in the tween callbacks at the end.
    /// </summary>
    private void ShowPanel() {
        //新遊戲顯示初始
        _isShowItem = false;
        _isShowSetup = false;
        gameObject.SetActive(true);
        SelectPanel.SetActive(false);
        StaffPanel.SetActive(false);
        SafePanel.SetActive(false);
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().interactable = false;
        // Positive y scale marks the item menu as closed; Click_ShowItem flips it to -0.5 when
        // opened.
        ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        ItemButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RolerButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RankButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SafeButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SetupButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RolerButton.SetActive(false);
        RankButton.SetActive(false);
        SafeButton.SetActive(false);
        SetupButton.SetActive(false);
        MusicButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        SoundButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        StaffButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RebuyButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        RemoveAdsButton.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        MusicButton.SetActive(false);
        SoundButton.SetActive(false);
        StaffButton.SetActive(false);
        RebuyButton.SetActive(false);
        RemoveAdsButton.SetActive(false);
        //等待Setup初始化後顯示
        MusicButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isMusic ? Music_Y : Music_N;
        SoundButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isSound ? Sound_Y : Sound_N;
        //比例超過主控台調位置
        if (((float)Screen.height / Screen.width) > 0.74f) {
            MusicButton.transform.localPosition = new Vector3(SetupButton.transform.localPosition.x, SetupButton.transform.localPosition.y - 85);
            SoundButton.transform.localPosition = new Vector3(SetupButton.transform.localPosition.x, SetupButton.transform.localPosition.y - 170);
            StaffButton.transform.localPosition = new Vector3(SetupButton.transform.localPosition.x, SetupButton.transform.localPosition.y - 255);
            RebuyButton.transform.localPosition = new Vector3(SetupButton.transform.localPosition.x, SetupButton.transform.localPosition.y - 340);
            RemoveAdsButton.transform.localPosition = new Vector3(SetupButton.transform.localPosition.x, SetupButton.transform.localPosition.y - 425);
        }
        //新玩家沒確認使用條款先讓其開啟
        if (!GameDataManager.gameParam.isAccept) {
            Click_SafeButton();
            GameDataManager.gameParam.isSound = false;
        }
        //開始畫面和遊戲中開啟判斷
        if (GameManager.get.CurState != 3) {
            GetComponent<CanvasGroup>().DOFade(1, 0.25f).OnComplete(delegate {
                GetComponent<CanvasGroup>().interactable = true;
                ItemButton.GetComponent<Image>().DOFade(0.1f, 0.7f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });
        } else {
            // In state 3 the cover menu is skipped: ItemButton is faded out fast, flipped to the
            // open marker, and the character list opens at once through Click_RolerButton, which
            // then plays no click sound.
            ItemButton.GetComponent<Image>().DOFade(0, 0.05f).OnComplete(delegate {
                ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, -0.5f, 0.5f);
                GetComponent<CanvasGroup>().interactable = true;
                Click_RolerButton();
            });
        }
        //驗證GC成就完成度
        GameManager.get.CheckAchievements();
    }

    /// <summary>
    /// Callback for GameServerManager.OpenServer from the achievements button. On a successful
    /// sign-in it uploads the stored best distance and best candy total, skipping either one while
    /// it is still 0, then checks and shows achievements. On failure it shows only the
    /// no-connection popup.
    /// </summary>
    private void initGCR(bool isR) {
        if (isR) {
            //登入過往成績
            if (GameDataManager.gameParam.maxDis > 0) {
                GameServerManager.Instance.SubmitScore("Score", GameDataManager.gameParam.maxDis);
            }
            if (GameDataManager.gameParam.maxSuger > 0) {
                GameServerManager.Instance.SubmitScore("Candy", GameDataManager.gameParam.maxSuger);
            }
            //登入驗證成就
            GameManager.get.CheckAchievements();
            GameServerManager.Instance.ShowAchievements();
        }
        else {
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
        }
    }

    /// <summary>
    /// Purchase callback registered by the Click_Buy_* and Click_RemoveAds handlers, and also
    /// called directly with the id "Rstore" to reuse the ad-removal path. Each candy branch
    /// consumes the item so it can be bought again, credits the amount and saves before any UI
    /// work. The result paths for the candy packs re-enable the shop content that the buy click
    /// disabled.
    /// </summary>
    private void removeAdsR(string id, bool isR) {
        switch (id) {
            case "300Candy":
                if (isR) {
                    //消耗掉阿哩啦~~~
                    BillingServerManager.Instance.Consume(id);
                    GameDataManager.gameParam.curSuger += 300;
                    GameDataManager.Instance.writeData();
                    if(GameManager.get.CurState == 3) {
                        // The counter is animated only in state 3, where the select panel is
                        // shown; tween lengths rise with pack size (0.7, 1 and 1.5 s).
                        updateSugerInSugerInfo(0.7f);
                    }
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買成功!" : "Success! Thank you for your purchase.");
                    // The best-ever candy total follows the current total upward, so buying 300
                    // candy with curSuger 50 and maxSuger 200 makes both 350 and submits 350 to
                    // the "Candy" board when the game server is up.
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger) {
                        //提交最佳糖果總數
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking) {
                            //上傳遊戲中無法觸發結算榜
                            GameServerManager.Instance.SubmitScore("Candy", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
                break;
            case "900Candy":
                if (isR) {
                    //消耗掉阿哩啦~~~
                    BillingServerManager.Instance.Consume(id);
                    GameDataManager.gameParam.curSuger += 900;
                    GameDataManager.Instance.writeData();
                    if (GameManager.get.CurState == 3) {
                        updateSugerInSugerInfo(1f);
                    }
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買成功!" : "Success! Thank you for your purchase.");
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger) {
                        //提交最佳糖果總數
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking) {
                            //上傳遊戲中無法觸發結算榜
                            GameServerManager.Instance.SubmitScore("Candy", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
                break;
            case "3000Candy":
                if (isR) {
                    //消耗掉阿哩啦~~~
                    BillingServerManager.Instance.Consume(id);
                    GameDataManager.gameParam.curSuger += 3000;
                    GameDataManager.Instance.writeData();
                    if (GameManager.get.CurState == 3) {
                        updateSugerInSugerInfo(1.5f);
                    }
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買成功!" : "Success! Thank you for your purchase.");
                    if (GameDataManager.gameParam.maxSuger < GameDataManager.gameParam.curSuger) {
                        //提交最佳糖果總數
                        GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
                        GameDataManager.Instance.writeData();
                        if (GameServerManager.Instance.IsWorking) {
                            //上傳遊戲中無法觸發結算榜
                            GameServerManager.Instance.SubmitScore("Candy", GameDataManager.gameParam.maxSuger);
                        }
                    }
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
                }
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
                break;
            // "Rstore" is not a product id sent to the store; restoreR, Click_RemoveAds and
            // Click_Restore pass it once ownership of "removeads" is confirmed. Apart from its
            // message it does the same as the "removeads" success branch.
            case "Rstore":
                if (isR) {
                    //恢復裝置儲存
                    GameDataManager.gameParam.isShowAds = false;
                    // Adding 5 to adsTime pushes the D-type unlock counter toward the "/5" shown
                    // on the tiles; D characters also unlock once isShowAds is false.
                    GameDataManager.gameParam.adsTime += 5;
                    GameDataManager.Instance.writeData();
                    // Both buttons take the value of isShowAds, which was just set false, so a
                    // successful removal leaves them disabled.
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "恢復購買成功，已為您移除所有廣告" : "The purchases has been successfully restored and all ads have been removed for you.");
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
                    //按鈕解鎖
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
            case "removeads":
                // Unlike the candy packs, this item is not consumed, so
                // IsProductPurchased("removeads") stays true later and drives the restore path.
                if (isR) {
                    //不消耗阿哩啦~~~
                    GameDataManager.gameParam.isShowAds = false;
                    GameDataManager.gameParam.adsTime += 5;
                    GameDataManager.Instance.writeData();
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "感謝您的支持，已為您移除所有廣告" : "Thanks! All ads have been removed.");
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
                    //按鈕解鎖
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
            default:
                break;
        }
        // Runs after the switch for any successful result, including an unknown id; the
        // achievement check is deferred by one second through MUtilsox.DoBeforeTime, and the
        // callback ignores both int arguments.
        if (isR) {
            if (GameDataManager.gameParam.isSound) {
                AudioController.Instance.SoundPlay("Notfication_Success", 0.6f, 1, 0f);
            }
            MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1f, delegate (int a, int b) {
                GameManager.get.CheckAchievements();
            });
        }
    }

    /// <summary>
    /// Restore callback registered in Click_Restore's default branch. After a successful restore
    /// query it checks whether "removeads" is now owned and, if so, reuses the "Rstore" branch of
    /// removeAdsR. In every other case it shows a message and re-enables the two buttons according
    /// to isShowAds.
    /// </summary>
    private void restoreR(bool isR) {
        if(isR) {
            if (BillingServerManager.Instance.IsProductPurchased("removeads")) {
                removeAdsR("Rstore", true);
            }
            else {
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "沒有查詢到購買數據" : "You have not purchased any products");
                //按鈕解鎖
                RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            }
        }
        else {
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "查詢購買記錄失敗，請稍後重試" : "Failed to check purchase record, please try again later");
            //按鈕解鎖
            RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }
    }

    /// <summary>
    /// Plays the shared button click only when sound is on; callers that change isSound call this
    /// after the change, so the new setting decides whether the click is heard.
    /// </summary>
    private void playClickSound() {
        if (GameDataManager.gameParam.isSound) {
            AudioController.Instance.SoundPlay("Button", 0.6f, 1, 0f);
        }
    }

    /// <summary>
    /// Uses CurState to choose between two jobs. In state 0 it toggles the item menu; in state 3 it
    /// closes the character selection. Any other state only plays the sound and clears _isShowBuy.
    /// </summary>
    public void Click_ShowItem() {
        if (GameDataManager.gameParam.isSound) {
            AudioController.Instance.SoundPlay("itemButton", 0.6f, 1, 0f);
        }
        _isShowBuy = false;
        if (GameManager.get.CurState == 0) {
            _isShowItem = !_isShowItem;
            //開始
            if (_isShowItem) {
                _isShowSetup = false;
                RolerButton.SetActive(true);
                RankButton.SetActive(true);
                SafeButton.SetActive(true);
                SetupButton.SetActive(true);
                // DOKill stops the idle yoyo loop from ShowPanel and any unfinished fades, so new
                // fades do not compete with old tweens on the same Image.
                ItemButton.GetComponent<Image>().DOKill();
                RolerButton.GetComponent<Image>().DOKill();
                RankButton.GetComponent<Image>().DOKill();
                SafeButton.GetComponent<Image>().DOKill();
                SetupButton.GetComponent<Image>().DOKill();
                MusicButton.SetActive(false);
                SoundButton.SetActive(false);
                StaffButton.SetActive(false);
                RebuyButton.SetActive(false);
                RemoveAdsButton.SetActive(false);
                // The button fades out, is flipped to the open marker while invisible, and then
                // returns at half alpha.
                ItemButton.GetComponent<Image>().DOFade(0, 0.25f).OnComplete(delegate {
                    ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, -0.5f, 0.5f);
                    ItemButton.GetComponent<Image>().DOFade(0.5f, 0.3f).SetDelay(0.15f);
                });
                // Staggered delays of 0.05 to 0.20 s fade the four menu buttons in one after
                // another, top to bottom.
                RolerButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.05f);
                RankButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.10f);
                SafeButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.15f);
                SetupButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.20f);
            }
            //關閉
            else {
                ItemButton.GetComponent<Image>().DOKill();
                // The closing fade runs 0.1 + 0.3 = 0.4 s, the same time as the slowest menu
                // button fade (0.2 delay + 0.2), so the buttons are deactivated in this callback
                // only after they are invisible.
                ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(delegate {
                    ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
                    RolerButton.SetActive(false);
                    RankButton.SetActive(false);
                    SafeButton.SetActive(false);
                    SetupButton.SetActive(false);
                    MusicButton.SetActive(false);
                    SoundButton.SetActive(false);
                    StaffButton.SetActive(false);
                    RebuyButton.SetActive(false);
                    RemoveAdsButton.SetActive(false);
                });
                // Delays run in reverse order compared with opening, so the menu folds back
                // bottom-first; setup sub-buttons fade with no delay.
                RolerButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.2f);
                RankButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.15f);
                SafeButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.10f);
                SetupButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.05f);
                MusicButton.GetComponent<Image>().DOFade(0, 0.2f);
                SoundButton.GetComponent<Image>().DOFade(0, 0.2f);
                StaffButton.GetComponent<Image>().DOFade(0, 0.2f);
                RebuyButton.GetComponent<Image>().DOFade(0, 0.2f);
                RemoveAdsButton.GetComponent<Image>().DOFade(0, 0.2f);
            }
        }
        else if(GameManager.get.CurState == 3) {
            // In state 3 the select panel is closed through GameManager.CloseSelect once
            // ItemButton has faded; the panel is made non-interactable before its own 0.3 s fade
            // and deactivated when that fade completes.
            ItemButton.GetComponent<Image>().DOKill();
            ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.1f).OnComplete(delegate {
                ItemButton.GetComponent<RectTransform>().rotation = Quaternion.identity;
                ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
                ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
                _isShowItem = false;
                GameManager.get.CloseSelect();
                SelectPanel.GetComponent<CanvasGroup>().interactable = false;
                SelectPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(delegate {
                    SelectPanel.SetActive(false);
                });
            });
        }
    }

    /// <summary>
    /// Saves game data first, then starts play from either state. In state 0 GameManager starts
    /// from the cover; in state 3 the item button is reset and SelectPlay is called. Both paths
    /// block input and pop the panel after a one-second fade.
    /// </summary>
    public void Click_Play() {
        GameDataManager.Instance.writeData();
        if (GameManager.get.CurState == 0){
            GameManager.get.Click_COVER_PLAY();
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(OnClosePanel);
        }
        else if(GameManager.get.CurState == 3) {
            ItemButton.GetComponent<Image>().DOKill();
            SelectPanel.GetComponent<CanvasGroup>().interactable = false;
            ItemButton.GetComponent<Image>().DOFade(0, 0.3f).SetDelay(0.15f).OnComplete(delegate {
                ItemButton.GetComponent<RectTransform>().rotation = Quaternion.identity;
                ItemButton.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
            });
            _isShowItem = false;
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(OnClosePanel);
            // SelectPlay is called right away, without waiting for the panel fade.
            GameManager.get.SelectPlay();
        }
    }

    /// <summary>
    /// Opens the character list. It first resets the shop view to the list side, then refreshes
    /// each tile from AllUnlockParam and the saved unlock flags, and finally hides the menus and
    /// fades in SelectPanel.
    /// </summary>
    public void Click_RolerButton() {
        if (GameManager.get.CurState != 3) {
            playClickSound();
        }
        SugerBugButton.GetComponent<Image>().sprite = Suger_Y;
        _isShowBuy = false;
        // Places the shop off-screen at x 800 and the list at 0 without animation, matching the
        // _isShowBuy = false just set.
        Select_BuySugerContent.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(800, 0);
        Select_RolerContent.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // A TweenTime of 0 writes the candy count straight into the text, which later animated
        // updates need as a numeric start value.
        updateSugerInSugerInfo();
        //ROLER TexT資訊顯示
        for (int i = 0; i < Select_RolerContent.transform.childCount; i++) {
            // Find returns null when no child has that name, and .gameObject then throws, so the
            // child count and the names "0".."n-1" must agree.
            GameObject _iTEM = Select_RolerContent.transform.Find(i + "").gameObject;
            if (_iTEM.transform.GetComponent<Image>().color.a < 0.9f) {
                switch (GameManager.get.AllUnlockParam[i][0]) {
                    // Type A needs no unlock check and is shown white at once.
                    case "A":
                        _iTEM.transform.GetComponent<Image>().color = Color.white;
                        if (GameDataManager.gameParam.curRoler == i) {
                            _iTEM.transform.Find("Text").GetComponent<Text>().fontSize = 60;
                            _iTEM.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "SELECT";
                            _iTEM.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
                        }
                        else {
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                        }
                        break;
                    case "B":
                        if (GameDataManager.gameParam.RolerConfig[i] == '1') {
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Image").gameObject.SetActive(false);
                            if (GameDataManager.gameParam.curRoler == i) {
                                _iTEM.transform.Find("Text").GetComponent<Text>().fontSize = 60;
                                _iTEM.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = "SELECT";
                                _iTEM.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
                            }
                            else {
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                            }
                        }
                        break;
                    case "C":
                        if (GameDataManager.gameParam.RolerConfig[i] == '1') {
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            if (GameDataManager.gameParam.curRoler == i) {
                                _iTEM.transform.Find("Text").GetComponent<Text>().fontSize = 60;
                                _iTEM.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = "SELECT";
                                _iTEM.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
                            }
                            else {
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                            }
                        }
                        else {
                            // Locked C tiles show progress as best distance over the threshold,
                            // for example "jumped\n350/500" when maxDis is 350 and the threshold
                            // is "500".
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = "jumped\n" + GameDataManager.gameParam.maxDis.ToString() + "/" + GameManager.get.AllUnlockParam[i][1];
                        }
                        break;
                    case "D":
                        if (GameDataManager.gameParam.RolerConfig[i] == '1') {
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                            _iTEM.transform.Find("Image").gameObject.SetActive(false);
                            if (GameDataManager.gameParam.curRoler == i) {
                                _iTEM.transform.Find("Text").GetComponent<Text>().fontSize = 60;
                                _iTEM.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = "SELECT";
                                _iTEM.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
                            }
                            else {
                                _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                            }
                        }
                        else {
                            // Locked D tiles show adsTime against a fixed 5, not against
                            // AllUnlockParam[i][1].
                            _iTEM.transform.Find("Text").GetComponent<Text>().text = " " + GameDataManager.gameParam.adsTime.ToString() + "/5";
                        }

                        break;
                    case "E":
                        // Type E changes only its colour: no label text and no child Image are
                        // touched.
                        if (GameDataManager.gameParam.RolerConfig[i] == '1') {
                            _iTEM.transform.GetComponent<Image>().color = Color.white;
                        }
                        break;
                    default:
                        break;
                }
            }
            else {
                if (GameDataManager.gameParam.curRoler == i) {
                    _iTEM.transform.Find("Text").GetComponent<Text>().fontSize = 60;
                    _iTEM.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0);
                    _iTEM.transform.Find("Text").GetComponent<Text>().text = "SELECT";
                    _iTEM.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
                } else {
                    _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                }
                
            }
        }
        ItemButton.GetComponent<Image>().DOKill();
        // After the fade, ItemButton is rotated 150 degrees as the select-open marker, every cover
        // and setup button is deactivated, and SelectPanel fades in from alpha 0 over 0.3 s after
        // a 0.1 s delay, becoming interactable only when that fade ends.
        ItemButton.GetComponent<Image>().DOFade(0, 0.4f).SetDelay(0.1f).OnComplete(delegate {
            ItemButton.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 150));
            ItemButton.GetComponent<Image>().DOFade(0.2f, 0.3f).SetDelay(0.15f);
            RolerButton.SetActive(false);
            RankButton.SetActive(false);
            SafeButton.SetActive(false);
            SetupButton.SetActive(false);
            MusicButton.SetActive(false);
            SoundButton.SetActive(false);
            StaffButton.SetActive(false);
            RebuyButton.SetActive(false);
            RemoveAdsButton.SetActive(false);
            SelectPanel.GetComponent<CanvasGroup>().alpha = 0;
            SelectPanel.SetActive(true);
            SelectPanel.GetComponent<CanvasGroup>().interactable = false;
            SelectPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.1f).OnComplete(delegate {
                SelectPanel.GetComponent<CanvasGroup>().interactable = true;
            });
        });
        RolerButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.2f);
        RankButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.15f);
        SafeButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.10f);
        SetupButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.05f);
        MusicButton.GetComponent<Image>().DOFade(0, 0.2f);
        SoundButton.GetComponent<Image>().DOFade(0, 0.2f);
        StaffButton.GetComponent<Image>().DOFade(0, 0.2f);
        RebuyButton.GetComponent<Image>().DOFade(0, 0.2f);
        RemoveAdsButton.GetComponent<Image>().DOFade(0, 0.2f);
        // GameManager is told to show its selection view at the same moment the UI tweens start.
        GameManager.get.ShowSelect(true);
    }

    /// <summary>
    /// Handles a tap on a character tile. The tile is identified from the name of
    /// EventSystem.current.currentSelectedGameObject, so tiles must be named by index. The tap has
    /// one of three results: playing with the current character, equipping an unlocked one, or
    /// trying to unlock a locked one.
    /// </summary>
    public void Click_RolerByView() {
        // While the shop view is shown, tile taps are ignored.
        if (_isShowBuy) { return; }
        //控制ROLER裝備
        int _selTAG = int.Parse(EventSystem.current.currentSelectedGameObject.name);
        //預選與原裝備相同直接遊戲
        if (_selTAG == GameDataManager.gameParam.curRoler) {
            Click_Play();
        }
        //切換ROLER
        else if (GameDataManager.gameParam.RolerConfig[_selTAG] == '1') {
            if (GameDataManager.gameParam.isSound) {
                AudioController.Instance.SoundPlay("Button", 0.6f, 1, 0f);
            }
            GameObject item = Select_RolerContent.transform.Find(GameDataManager.gameParam.curRoler.ToString()).gameObject;
            item.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            item = Select_RolerContent.transform.Find(_selTAG.ToString()).gameObject;
            item.transform.Find("Text").GetComponent<Text>().fontSize = 60;
            // The new label starts at alpha 0 and fades in over 0.2 s, while the old tile's label
            // is just cleared.
            item.transform.Find("Text").GetComponent<Text>().color = new Color(1, 0.64f, 0, 0);
            item.transform.Find("Text").GetComponent<Text>().text = "SELECT";
            item.transform.Find("Text").GetComponent<Outline>().effectColor = new Color(189f / 255f, 0, 231f / 255f);
            item.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.2f);
            GameDataManager.gameParam.curRoler = _selTAG;
            GameDataManager.Instance.writeData();
            // The equip is saved before GameManager swaps the character.
            GameManager.get.ChangeRoler();
        }
        //解鎖ROLER
        else {
            //AAA可以直接使用不需要解鍮
            switch (GameManager.get.AllUnlockParam[_selTAG][0]) {
                case "B":
                    // Type B costs candy: with curSuger 500 and a price "300", 300 is deducted and
                    // the counter animates from 500 to 200 over 0.3 s; with too little candy
                    // NeedSuger opens the shop instead.
                    if (GameDataManager.gameParam.curSuger >= int.Parse(GameManager.get.AllUnlockParam[_selTAG][1])) {
                        //貢獻核心
                        GameDataManager.gameParam.curSuger -= int.Parse(GameManager.get.AllUnlockParam[_selTAG][1]);
                        updateSugerInSugerInfo(0.3f);
                        //UI爺娘特效
                        GameObject _iTEM = Select_RolerContent.transform.Find(_selTAG.ToString()).gameObject;
                        _iTEM.transform.GetComponent<Image>().color = Color.white;
                        _iTEM.transform.Find("Image").gameObject.SetActive(false);
                        _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                        if (GameDataManager.gameParam.isSound) {
                            AudioController.Instance.SoundPlay("Choose", 0.6f, 1, 0f);
                        }
                        // A short pop: scale to 1.1 over 0.15 s, then back to 1 over 0.2 s.
                        _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate {
                            _iTEM.transform.DOScale(1, 0.2f);
                        });
                        //記錄核心
                        string tempStr = GameDataManager.gameParam.RolerConfig;
                        tempStr = tempStr.Remove(_selTAG, 1);
                        tempStr = tempStr.Insert(_selTAG, "1");
                        GameDataManager.gameParam.RolerConfig = tempStr;
                        GameDataManager.Instance.writeData();
                        GameManager.get.CheckAchievements();
                    }
                    else {
                        NeedSuger();
                    }
                    break;
                case "C":
                    // Type C unlocks once the saved best distance reaches the threshold; below it
                    // the tap does nothing and the progress text stays.
                    if (GameDataManager.gameParam.maxDis >= int.Parse(GameManager.get.AllUnlockParam[_selTAG][1]) ) {
                        //UI爺娘特效
                        GameObject _iTEM = Select_RolerContent.transform.Find(_selTAG.ToString()).gameObject;
                        _iTEM.transform.GetComponent<Image>().color = Color.white;
                        _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                        if (GameDataManager.gameParam.isSound) {
                            AudioController.Instance.SoundPlay("Choose", 0.6f, 1, 0f);
                        }
                        _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate {
                            _iTEM.transform.DOScale(1, 0.2f);
                        });
                        //記錄核心
                        string tempStr = GameDataManager.gameParam.RolerConfig;
                        tempStr = tempStr.Remove(_selTAG, 1);
                        tempStr = tempStr.Insert(_selTAG, "1");
                        GameDataManager.gameParam.RolerConfig = tempStr;
                        GameDataManager.Instance.writeData();
                        GameManager.get.CheckAchievements();
                    }
                    break;
                case "D":
                    // Type D unlocks when adsTime reaches the threshold or when ads have been
                    // removed.
                    if (GameDataManager.gameParam.adsTime >= int.Parse(GameManager.get.AllUnlockParam[_selTAG][1]) || !GameDataManager.gameParam.isShowAds) {
                        //UI爺娘特效
                        GameObject _iTEM = Select_RolerContent.transform.Find(_selTAG.ToString()).gameObject;
                        _iTEM.transform.GetComponent<Image>().color = Color.white;
                        _iTEM.transform.Find("Image").gameObject.SetActive(false);
                        _iTEM.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                        if (GameDataManager.gameParam.isSound) {
                            AudioController.Instance.SoundPlay("Choose", 0.6f, 1, 0f);
                        }
                        _iTEM.transform.DOScale(1.1f, 0.15f).OnComplete(delegate {
                            _iTEM.transform.DOScale(1, 0.2f);
                        });
                        //記錄核心
                        string tempStr = GameDataManager.gameParam.RolerConfig;
                        tempStr = tempStr.Remove(_selTAG, 1);
                        tempStr = tempStr.Insert(_selTAG, "1");
                        GameDataManager.gameParam.RolerConfig = tempStr;
                        GameDataManager.Instance.writeData();
                        GameManager.get.CheckAchievements();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Tap-to-play handler on the select screen that goes straight to Click_Play.
    /// </summary>
    public void Click_SelectTapPlay() {
        Click_Play();
    }

    /// <summary>
    /// With TweenTime 0 or less the current candy total is written at once. Otherwise the number
    /// now on screen is parsed as the start value and tweened to curSuger, rewriting the text on
    /// each update; SetUpdate(true) makes the tween ignore Time.timeScale, so it still runs while
    /// the game is paused. Example: text "120", curSuger 420 and 0.7 give a count from 120 up to
    /// 420 over 0.7 s.
    /// </summary>
    private void updateSugerInSugerInfo(float TweenTime = 0f) {
        if (TweenTime <= 0) {
            Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text = GameDataManager.gameParam.curSuger.ToString();
        }
        else {
            // The text must hold a parseable integer here; Click_RolerButton writes one before any
            // animated call.
            int _nSuger = int.Parse(Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text);
            DOTween.To(() => _nSuger, x => _nSuger = x, GameDataManager.gameParam.curSuger, TweenTime).SetUpdate(true).OnUpdate(delegate {
                Select_SugerInfoPanel.transform.Find("Text").GetComponent<Text>().text = _nSuger.ToString();
            });
            
        }
    }

    /// <summary>
    /// Feedback for an unaffordable unlock: plays the fail sound and opens the shop on Ios and
    /// Google builds only; other builds get the sound alone.
    /// </summary>
    private void NeedSuger() {
        if (GameDataManager.gameParam.isSound) {
            AudioController.Instance.SoundPlay("Notfication_Fail", 0.6f, 1, 0f);
        }
        switch (GameManager.get.curVersionType) {
            case GameManager.VersionType.Ios:
                BuySuger();
                break;
            case GameManager.VersionType.Google:
                BuySuger();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The shop toggle button. Ios, Google and PC builds slide the shop in or out, while Taptap
    /// builds only show a popup.
    /// </summary>
    public void Click_BuySuger() {
        playClickSound();
        switch (GameManager.get.curVersionType) {
            case GameManager.VersionType.Ios:
                BuySuger();
                break;
            case GameManager.VersionType.Google:
                BuySuger();
                break;
            case GameManager.VersionType.Taptap:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不包含糖果購買功能" : "Beta version not include purchase function");
                break;
            case GameManager.VersionType.PC:
                BuySuger();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Slides the shop and the character list 800 units over 0.5 s in opposite directions.
    /// _isShowBuy and the toggle sprite change only when the list's slide completes, so a second
    /// tap during the slide repeats the same direction.
    /// </summary>
    private void BuySuger() {
        if (!_isShowBuy) {
            Select_BuySugerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f);
            Select_RolerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(-800, 0.5f).OnComplete(delegate {
                _isShowBuy = true;
                SugerBugButton.GetComponent<Image>().sprite = Suger_N;
            });
        }
        else {
            Select_BuySugerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(800, 0.5f);
            Select_RolerContent.transform.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f).OnComplete(delegate {
                _isShowBuy = false;
                SugerBugButton.GetComponent<Image>().sprite = Suger_Y;
            });
        }
    }

    /// <summary>
    /// Buys the 300-candy pack. Shop input stays disabled until removeAdsR re-enables it in the
    /// purchase callback. The IsWorking check happens first, so without a billing connection the
    /// shop stays enabled and only a popup appears.
    /// </summary>
    public void Click_Buy_A() {
        playClickSound();
        string _tag = "300Candy";
        if (BillingServerManager.Instance.IsWorking) {
            Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = false;
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
            if (!BillingServerManager.Instance.IsProductPurchased(_tag)) {
                // The callback is registered before Buy so the result reaches removeAdsR with the
                // id "300Candy".
                BillingServerManager.Instance.addPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_tag);
            }
            else {
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "服务繁忙，请稍后再试" : "The service is busy, please try again later");
                BillingServerManager.Instance.Consume(_tag);
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
            }
        }
        else {
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
        }
    }

    /// <summary>
    /// Same flow as Click_Buy_A for the 900-candy pack; removeAdsR credits 900 and animates the
    /// counter over 1 s in state 3.
    /// </summary>
    public void Click_Buy_B() {
        playClickSound();
        string _tag = "900Candy";
        if (BillingServerManager.Instance.IsWorking) {
            Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = false;
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
            if (!BillingServerManager.Instance.IsProductPurchased(_tag)) {
                BillingServerManager.Instance.addPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_tag);
            }
            else {
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "服务繁忙，请稍后再试" : "The service is busy, please try again later");
                BillingServerManager.Instance.Consume(_tag);
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
            }
        }
        else {
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
        }
    }

    /// <summary>
    /// Same flow as Click_Buy_A for the 3000-candy pack; removeAdsR credits 3000 and animates the
    /// counter over 1.5 s in state 3.
    /// </summary>
    public void Click_Buy_C() {
        playClickSound();
        string _tag = "3000Candy";
        if (BillingServerManager.Instance.IsWorking) {
            Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = false;
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
            if (!BillingServerManager.Instance.IsProductPurchased(_tag)) {
                BillingServerManager.Instance.addPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy(_tag);
            }
            else {
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "服务繁忙，请稍后再试" : "The service is busy, please try again later");
                BillingServerManager.Instance.Consume(_tag);
                Select_BuySugerContent.GetComponent<CanvasGroup>().interactable = true;
            }
        }
        else {
            SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
        }
    }

    /// <summary>
    /// Ios builds need an active game server and otherwise only show a popup. Google builds try to
    /// sign in through OpenServer, with initGCR handling the result, and Taptap and PC builds just
    /// explain that achievements are unavailable.
    /// </summary>
    public void Click_AchievementsButton() {
        playClickSound();
        switch (GameManager.get.curVersionType) {
            case GameManager.VersionType.Ios:
                if (GameServerManager.Instance.IsWorking) {
                    GameServerManager.Instance.ShowAchievements();
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
                }
                break;
            case GameManager.VersionType.Google:
                if (GameServerManager.Instance.IsWorking) {
                    GameServerManager.Instance.ShowAchievements();
                }
                else {
                    // After sign-in, initGCR uploads stored best scores and opens the achievements
                    // view, so one tap both connects and shows them.
                    GameServerManager.Instance.OpenServer(initGCR);
                }
                break;
            case GameManager.VersionType.Taptap:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不能解鎖成就" : "Beta version can't unlock achievements");
                break;
            case GameManager.VersionType.PC:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "桌面版不能解鎖成就" : "PC version can't unlock achievements");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the click only after the terms have been accepted, so the automatic opening from
    /// ShowPanel on first run is silent.
    /// </summary>
    public void Click_SafeButton() {
        if (GameDataManager.gameParam.isAccept) {
            playClickSound();
        }
        SafePanel.gameObject.SetActive(true);
    }

    public void Click_SafeUrl() {
        Application.OpenURL("https://studio.example/ROAD-PRIVACY-POLICY.html");
    }

    /// <summary>
    /// On first acceptance sound is turned back on before the click, reversing the mute set in
    /// ShowPanel, so the accept click itself is heard. Later calls leave the sound setting as it
    /// is.
    /// </summary>
    public void Click_Accept() {
        if (!GameDataManager.gameParam.isAccept) {
            GameDataManager.gameParam.isSound = true;
        }
        playClickSound();
        GameDataManager.gameParam.isAccept = true;
        GameDataManager.Instance.writeData();
        SafePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the setup sub-menu. DOKill runs first on all five buttons, so a fast double tap
    /// cancels a half-finished fade instead of stacking a second one.
    /// </summary>
    public void Click_SetupButton() {
        playClickSound();
        MusicButton.GetComponent<Image>().DOKill();
        SoundButton.GetComponent<Image>().DOKill();
        StaffButton.GetComponent<Image>().DOKill();
        RebuyButton.GetComponent<Image>().DOKill();
        RemoveAdsButton.GetComponent<Image>().DOKill();
        _isShowSetup = !_isShowSetup;
        if (_isShowSetup) {
            MusicButton.SetActive(true);
            SoundButton.SetActive(true);
            StaffButton.SetActive(true);
            RebuyButton.SetActive(true);
            // The remove-ads button is activated only while ads are still shown; its fade-in below
            // still runs even when it stays inactive.
            if(GameDataManager.gameParam.isShowAds) {
                RemoveAdsButton.SetActive(true);
            }
            MusicButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.05f);
            SoundButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.10f);
            StaffButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.15f);
            RebuyButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.20f);
            RemoveAdsButton.GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.25f);
        }
        else {
            // Closing runs in reverse stagger; Music has the longest delay (0.25 + 0.2 = 0.45 s)
            // and finishes last, so its OnComplete deactivates all five once every fade is done.
            MusicButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.25f).OnComplete(delegate {
                MusicButton.SetActive(false);
                SoundButton.SetActive(false);
                StaffButton.SetActive(false);
                RebuyButton.SetActive(false);
                RemoveAdsButton.SetActive(false);
            });
            SoundButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.20f);
            StaffButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.15f);
            RebuyButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.10f);
            RemoveAdsButton.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.05f);
        }
    }

    /// <summary>
    /// Flips and saves the music flag and swaps the sprite; the click sound plays before the flip.
    /// </summary>
    public void Click_MusicButton() {
        playClickSound();
        GameDataManager.gameParam.isMusic = !GameDataManager.gameParam.isMusic;
        MusicButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isMusic ? Music_Y : Music_N;
        GameDataManager.Instance.writeData();
    }

    /// <summary>
    /// The flag flips before playClickSound, so the click is heard only when sound is being turned
    /// on.
    /// </summary>
    public void Click_SoundButton() {
        GameDataManager.gameParam.isSound = !GameDataManager.gameParam.isSound;
        playClickSound();
        SoundButton.GetComponent<Image>().sprite = GameDataManager.gameParam.isSound ? Sound_Y : Sound_N;
        GameDataManager.Instance.writeData();
    }

    /// <summary>
    /// Opens the staff panel; Click_StaffPanel, wired to the panel itself, closes it.
    /// </summary>
    public void Click_StaffButton() {
        playClickSound();
        StaffPanel.gameObject.SetActive(true);
    }

    public void Click_StaffPanel() {
        playClickSound();
        StaffPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Taptap and PC builds only show a popup. Every other build disables both the rebuy and
    /// remove-ads buttons while the request is pending. A new purchase reports to removeAdsR as
    /// "removeads", and an existing ownership is applied at once through the "Rstore" path.
    /// </summary>
    public void Click_RemoveAds() {
        playClickSound();
        switch (GameManager.get.curVersionType) {
            case GameManager.VersionType.Taptap:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不能移除廣告" : "Beta version can not Remove ads");
                break;
            case GameManager.VersionType.PC:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不能移除廣告" : "Beta version can not Remove ads");
                break;
            default:
                RebuyButton.gameObject.GetComponent<Button>().interactable = false;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = false;
                if (BillingServerManager.Instance.IsWorking) {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
                    if (!BillingServerManager.Instance.IsProductPurchased("removeads")) {
                        BillingServerManager.Instance.addPurchaseResulCalFun(removeAdsR);
                        BillingServerManager.Instance.Buy("removeads");
                    }
                    else {
                        removeAdsR("Rstore", true);
                    }
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
        }
    }

    /// <summary>
    /// Google builds check ownership of "removeads" directly from the store's current state. Other
    /// store builds run RestorePurchases and wait for restoreR. Taptap and PC builds only show a
    /// popup. In each store path the buttons are disabled first and then set back from isShowAds
    /// unless ad removal succeeds.
    /// </summary>
    public void Click_Restore() {
        playClickSound();
        switch (GameManager.get.curVersionType) {
            case GameManager.VersionType.Taptap:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不能恢复购买" : "Beta version can not restore");
                break;
            case GameManager.VersionType.PC:
                SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "測試版不能恢复购买" : "Beta version can not restore");
                break;
            case GameManager.VersionType.Google:
                RebuyButton.gameObject.GetComponent<Button>().interactable = false;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = false;
                if (BillingServerManager.Instance.IsWorking) {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
                    if (!BillingServerManager.Instance.IsProductPurchased("removeads")) {
                        SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "沒有查詢到購買數據" : "You have not purchased any products");
                        RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                        RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    }
                    else {
                        removeAdsR("Rstore", true);
                    }
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
            default:
                RebuyButton.gameObject.GetComponent<Button>().interactable = false;
                RemoveAdsButton.gameObject.GetComponent<Button>().interactable = false;
                if (BillingServerManager.Instance.IsWorking) {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
                    // The restore callback is registered before RestorePurchases starts, so the
                    // result reaches restoreR.
                    BillingServerManager.Instance.addRestoreResulCalFun(restoreR);
                    BillingServerManager.Instance.RestorePurchases();
                }
                else {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "No internet connection");
                    RebuyButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                    RemoveAdsButton.gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                }
                break;
        }
    }
}
