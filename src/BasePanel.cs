/*
 * Empty hooks that UIManager calls when a panel is pushed, covered, uncovered or popped.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour {
	// 界面显示
	public virtual void onEnter(){
	}

	// 界面暂停（被其他界面盖住）
	public virtual void onPause(){
	}

	// 界面恢复
	public virtual void onResume(){
	}

	// 界面退出
	public virtual void onExit(){
	}
}
