/*
 * Ends a run when the panel opens. It fades in, shows the distance (the current cube index) and
 * the candies gained, moves those candies into the saved total and raises the best total if
 * needed. It then writes the save, has GameManager check unlocks and achievements, and submits
 * both bests when the game server works. Each button pops this panel before GameManager restarts,
 * goes home or opens role select.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OverPanel : BasePanel {
    private CanvasGroup canvasG;

    public Text DisText;
    public Text SugerText;

    public override void onEnter() {
        gameObject.SetActive(true);
        if (canvasG == null) {
            canvasG = GetComponent<CanvasGroup>();
        }
        canvasG.DOKill();
        canvasG.alpha = 0;
        // The panel blocks raycasts to whatever lies behind it at once, but its own controls stay
        // dead until the 0.25 s fade completes.
        canvasG.interactable = false;
        canvasG.blocksRaycasts = true;
        canvasG.DOFade(1, 0.25f).OnComplete(delegate {
            canvasG.interactable = true;
        });

        //本局成績
        DisText.text = MapManager.get.CurIndex.ToString();
        SugerText.text = GameDataManager.gameParam.addSuger.ToString();

        //糖果入帳，maxDis已由MapManager.Over更新
        GameDataManager.gameParam.curSuger += GameDataManager.gameParam.addSuger;
        // Zeroing addSuger stops a later onEnter from adding the same candies twice: curSuger 40
        // with addSuger 12 becomes 52, and addSuger becomes 0.
        GameDataManager.gameParam.addSuger = 0;
        if (GameDataManager.gameParam.curSuger > GameDataManager.gameParam.maxSuger) {
            GameDataManager.gameParam.maxSuger = GameDataManager.gameParam.curSuger;
        }
        GameDataManager.Instance.writeData();

        GameManager.get.CheckRolerUnlock();
        GameManager.get.CheckAchievements();

        //登入成績
        if (GameServerManager.Instance.IsWorking) {
            GameServerManager.Instance.SubmitScore("Score", GameDataManager.gameParam.maxDis);
            GameServerManager.Instance.SubmitScore("Candy", GameDataManager.gameParam.maxSuger);
        }
    }

    public override void onPause() {
        if (canvasG == null)
            return;
        // While another panel covers this one, it takes no raycasts. Before the first onEnter,
        // canvasG is still null and nothing changes.
        canvasG.blocksRaycasts = false;
    }

    public override void onResume() {
        if (canvasG == null)
            return;
        canvasG.blocksRaycasts = true;
    }

    public override void onExit() {
        if (canvasG != null) {
            canvasG.DOKill();
            canvasG.blocksRaycasts = false;
            canvasG.alpha = 0;
        }
        gameObject.SetActive(false);
    }

    private void playClickSound() {
        if (GameDataManager.gameParam.isSound) {
            AudioController.Instance.SoundPlay("Button", 0.6f, 1, 0f);
        }
    }

    public void Click_Restart() {
        playClickSound();
        // popPanel calls onExit first, which hides this panel and resumes any panel beneath it,
        // before GameManager acts.
        UIManager.Instance.popPanel();
        GameManager.get.Restart();
    }

    public void Click_Home() {
        playClickSound();
        UIManager.Instance.popPanel();
        GameManager.get.ShowCover();
    }

    public void Click_Roler() {
        playClickSound();
        UIManager.Instance.popPanel();
        GameManager.get.ShowSelect(false);
    }
}
