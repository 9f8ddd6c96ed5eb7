/*
 * Runs the whole session of this hopping game: the animated cover screen, character selection and
 * the in-game run, switching between them through an integer state (0 cover, 1 playing, 3
 * selection). Awake loads saved data, starts the platform services for the chosen version type and
 * builds the cover. Update turns taps and keys into JumpTo calls. JumpTo asks MapManager for the
 * next cube's position and type and plays the matching DOTween animation. LateUpdate moves the
 * camera and the role's shadow each frame. Per-role tables indexed by the saved curRoler value
 * choose shadow size, jump sound and unlock rule, and the same index picks the prefab from
 * RolerList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; the class's own code and callers reach the single instance through this static
	/// rather than a scene lookup.
	/// </summary>
	public static GameManager get;

	public enum VersionType
	{
		Google,
		Taptap,
		Ios,
		PC,
	}
	
	/// <summary>
	/// Selects which platform services Awake starts; PC starts none.
	/// </summary>
	public VersionType curVersionType =VersionType.PC;

	public Camera MCamera;
	public Camera BGCamera;
	public Camera SCamera;
	public GameObject RolerContent;
	public GameObject MapCountent;
	public GameObject Shadow;
	
	public GameObject VFX_S;
	public GameObject VFX_SP;
	public GameObject ROLE_SP;
	public GameObject VFX_SUPER;
	
	public GameObject[] RolerList;
	public GameObject CoverPref;

	public GameObject GamePanel;
	public GameObject TipPanel;
	public GameObject ShotPanel;

	public Image Left;
	public Image Center;
	public Image Right;

	/// <summary>
	/// 0 is the cover screen, 1 a game in progress and 3 the selection view; Update reacts only to
	/// 1, LateUpdate to 0 and 1.
	/// </summary>
	private int _curState = 0;
	private bool _isStart = false;
	private bool _isRun = false;
	private bool _isDown = false;
	private bool _isBack = false;
	private bool _isFly =false;
	private bool _isSuper = false;
	private bool _isFirst = true;

	/// <summary>
	/// Counts frames of giant time while 0 or above; -1 marks the grow animation and -2 the shrink
	/// animation set by super_Begin and super_End.
	/// </summary>
	private float _curSuperTime = 0f;
	private Vector3 TargetPos = new Vector3();

	private Color _tempShadowColor;
	private Material _tempShadowMaterial;
	private Material _tempRolerMaterial;

	[Header("速度")]
	public float JumpSpeed = 0.35f;

	[Header("尺寸")]
	public float RoleSize_Def = 1f;
	public float RoleSize_Super = 1.5f;

	[Header("时间")]
	public float SuperTimeMax = 18f;


	private Sequence _S;
	private GameObject _curRoler;
	private GameObject _curCover;
	private GameObject _coverRoler;

	private string _curJumpSound;
	private string _defJumpSound;
	private string[] _curThemeMusic;

	private float FollowXDis = 4f;
	/// <summary>
	/// Base shadow opacity, about 0.353; LateUpdate scales it by the shadow factor and subtracts
	/// 0.1.
	/// </summary>
	private float ShadowAlpha = 90f / 255f;

	private Vector3 CameraInitPos = new Vector3 (64f, 270, 0f);

	/// <summary>
	/// Per-role shadow scale, indexed by curRoler in the same order as RolerList, JumpSoundParam
	/// and RolerUnlockParam; all hold 16 entries.
	/// </summary>
	private float[] ShadowSizeParam = new float[] {
		1.29f,
		1f,
		1f,
		1.19f,
		1f,
		1f,
		1f,
		1f,
		1.1f,
		1f,
		1f,
		1f,
		1f,
		1f,
		1.2f,
		1.4f,
	};

	/// <summary>
	/// Default jump sound per role index; super_Begin swaps in a separate sound until super_End
	/// restores the default.
	/// </summary>
	private string[] JumpSoundParam = new string[] {
		"Jump",
		"Jump_Man",
		"Jump_Franconia",
		"Jump",

		"Jump_Man",
		"Jump_Vampire",
		"Jump_Man",
		"Jump_Man",

		"Jump",
		"Jump",
		"Jump_Man",
		"Jump_Man",

		"Jump",
		"Jump_Man",
		"Jump_Ghost",
		"Jump_Franconia",
	};

	// 主题音乐对应地图
	private string[][] ThemeMusicParam = new string[][]
	{
		new string[]{
			"BGM_Hallow_Intro",
			"BGM_Hallow"
		},
		new string[]{
			"BGM_Hallow_Intro",
			"BGM_Hallow"
		},
		new string[]{
			"BGM_Hallow_Intro",
			"BGM_Hallow"
		},
	};

	// 人物解锁参数
	private string[][] RolerUnlockParam = new string[][]
	{
		new string[]{
			"A"
		},
		new string[]{
			"B",
			"20"
		},
		new string[]{
			"B",
			"50"
		},
		new string[]{
			"C",
			"50"
		},
		new string[]{
			"B",
			"80"
		},
		new string[]{
			"D",
			"5",
		},
		new string[]{
			"B",
			"100"
		},
		new string[]{
			"B",
			"100"
		},
		new string[]{
			"B",
			"150"
		},
		new string[]{
			"B",
			"150"
		},
		new string[]{
			"C",
			"100"
		},
		new string[]{
			"B",
			"200"
		},
		new string[]{
			"C",
			"200"
		},
		new string[]{
			"B",
			"200"
		},
		new string[]{
			"B",
			"300"
		},
		new string[]{
			"B",
			"500"
		},

	};


	/// <summary>
	/// Candies gathered in the current run; EatSuger adds to it and Over copies it into addSuger.
	/// </summary>
	private int _curSugerCount = 0;

	/// <summary>
	/// Must run before any other method here, because it sets the static instance, caches the
	/// shadow material and loads the data every later step reads.
	/// </summary>
	void Awake(){
		// The giant-time counter in Update advances once per frame, so this rate is what turns
		// SuperTimeMax seconds into a frame count.
		Application.targetFrameRate = 60;
		get = this;

		// Reading material gives this renderer its own instance, so later alpha changes touch only
		// the shadow.
		_tempShadowMaterial = Shadow.GetComponent<MeshRenderer>().material;
		_tempShadowColor = Shadow.GetComponent<MeshRenderer>().material.color;

		GameDataManager.Instance.loadData();

		// Google and iOS start ads (when enabled) and billing, Taptap starts ads only, and iOS
		// also opens the game service that CheckAchievements depends on.
		switch (get.curVersionType) {
		case VersionType.Google:
			Singleton_Normal<ExitController>.Instance.init();
			if (GameDataManager.gameParam.isShowAds) {
				AdServerManager.Instance.init();
			}
			BillingServerManager.Instance.init();
			break;
		case VersionType.Ios:
			Singleton_Normal<GameServerManager>.Instance.OpenServer();
			if (GameDataManager.gameParam.isShowAds) {
				AdServerManager.Instance.init();
			}
			BillingServerManager.Instance.init();
			break;
		case VersionType.Taptap:
			Singleton_Normal<ExitController>.Instance.init();
			if (GameDataManager.gameParam.isShowAds) {
				AdServerManager.Instance.init();
			}
			break;
		case VersionType.PC:
			break;
		}
		// Unlock checks run before the cover so any role whose rule now passes sets hasNew first.
		CheckRolerUnlock();

		Cover();
	}

	#region 界面方法
	/// <summary>
	/// isFirst plays the long intro camera move; otherwise the camera slides in from below, or from
	/// above when isInSelect is set, and the state becomes 3 instead of 0.
	/// </summary>
	void Cover(bool isFirst = true, bool isInSelect = false){
		_curState = 0;

		// 从选择界面进入
		if (isInSelect) {
			_curState = 3;
		}
		_isStart = false;

		// A new cover and cover role are built on each call, so earlier ones are destroyed first.
		if (_curCover) {
			GameObject.Destroy (_curCover);
		}

		if (_coverRoler) {
			GameObject.Destroy (_coverRoler);
		}

		if (isFirst) {
			
			// 判断角色是否解锁
			if (GameDataManager.gameParam.RolerConfig [GameDataManager.gameParam.curRoler] != '1') {
				// RolerConfig holds one character per role, '1' for unlocked; a saved choice that
				// is not unlocked falls back to role 0.
				GameDataManager.gameParam.curRoler = 0;
			}
				

			_defJumpSound = _curJumpSound = JumpSoundParam [GameDataManager.gameParam.curRoler];

			MCamera.transform.localPosition = new Vector3 (64f, 120, 0f);
		
			MCamera.transform.rotation = Quaternion.Euler (new Vector3 (0f, 60f, 0f));
			MCamera.orthographicSize = 51.5f;
			// Three staged camera moves: descend over 2 s, then after 3 s drop to height 20 and
			// tilt to the 45-degree game view over 1.5 s.
			MCamera.transform.DOMove (new Vector3 (64f, 51.8f, 0f), 2f).SetEase (Ease.OutSine);
			MCamera.transform.DOMove (new Vector3 (64f, 20, 0f), 1.5f).SetDelay (3f);
			MCamera.transform.DORotate (new Vector3 (45f, 45f, 0f), 1.5f).SetDelay (3f);
		}

		// 生成封面
		_curCover = GameObject.Instantiate (CoverPref, Vector3.zero, Quaternion.identity, transform);


		// ChangeRoler needs _curCover to exist because it places the role under the cover's
		// "Roler" child.
		ChangeRoler ();


		GamePanel.SetActive (false);

		if (isFirst) {
			// The cover menu and _isStart become active only after the zoom out ends, about 4.5 s
			// after the call, so Click_COVER_PLAY is ignored until then.
			MCamera.DOOrthoSize (72f, 1.5f).SetDelay(3f).OnComplete (() => {
				UIManager.Instance.pushPanel(UIPanelType.CoverPanel);
				_isStart = true;

				// 动画
				_curCover.transform.Find ("Tip").Find ("C").GetComponent<MeshRenderer> ().material.color = new Color (0.65f, 0.65f, 0.65f, 0f);
				_curCover.transform.Find ("Tip").Find ("C").GetComponent<MeshRenderer> ().material.DOFade (1f, 0.4f);
				_curCover.transform.Find ("Tip").gameObject.SetActive (true);
				_curCover.transform.Find ("Tip").transform.DOScaleZ (1.1f, 0.5f).SetLoops (-1, LoopType.Yoyo);
				_coverRoler.transform.DOKill();
				// Hops in place forever with height 7, starting after 1 or 2 seconds since the
				// integer Random.Range excludes its upper bound; each landing plays the jump
				// sound.
				_coverRoler.transform.DOJump (_coverRoler.transform.position, 7f, 1, JumpSpeed * 0.3f)
					.SetDelay (Random.Range (1, 3))
					.SetLoops (-1).OnStepComplete (() => {
						if (GameDataManager.gameParam.isSound) {
							AudioController.Instance.SoundPlay (_curJumpSound, 0.6f);
						}
						// The loop stops itself at the next landing once the state has left the
						// cover.
						if(get.CurState != 0){
							_coverRoler.transform.DOKill();
						}
					});
			});
		} else {
			// From the game-over screen the camera rises from y -180; from selection it comes down
			// from y 120, and in that case no hop loop starts because CloseSelect starts it later.
			if (!isInSelect) {
				MCamera.transform.localPosition = new Vector3 (64f, -180, 0f);
			} else {
				MCamera.transform.localPosition = new Vector3 (64f, 120, 0f);
			}

			_curCover.transform.position = Vector3.zero;
			_defJumpSound = _curJumpSound = JumpSoundParam [GameDataManager.gameParam.curRoler];
			MCamera.transform.DOMoveY (20f, 1.2f).OnComplete (() => {
				if (!isInSelect) {
					_coverRoler.transform.DOKill();
					_coverRoler.transform.DOJump (_coverRoler.transform.position, 7f, 1, JumpSpeed * 0.3f)
						.SetDelay (Random.Range (1, 3))
						.SetLoops (-1).OnStepComplete (() => {
							if (GameDataManager.gameParam.isSound) {
								AudioController.Instance.SoundPlay (_curJumpSound, 0.6f);
							}
							if(get.CurState != 0){
								_coverRoler.transform.DOKill();
							}
						});
					_isStart = true;
				}

				_curCover.transform.Find ("Tip").Find ("C").GetComponent<MeshRenderer> ().material.color = new Color (0.65f, 0.65f, 0.65f, 0f);
				_curCover.transform.Find ("Tip").Find ("C").GetComponent<MeshRenderer> ().material.DOFade (1f, 0.4f);
				_curCover.transform.Find ("Tip").gameObject.SetActive (true);
				_curCover.transform.Find ("Tip").transform.DOScaleZ (1.1f, 0.5f).SetLoops (-1, LoopType.Yoyo);

				UIManager.Instance.pushPanel (UIPanelType.CoverPanel);
			});
		}

	}

	/// <summary>
	/// Input is read only in state 1, after the start animation has set _isStart and while no
	/// flight or trap bounce is running.
	/// </summary>
	void Update(){
		switch (_curState) {
		case 0:
			
			break;
		case 1:
			if (!_isStart) {
				return;
			}

			// 飞行中和返程中
			if (_isFly || _isBack) {
				return;
			}

			// 超大状态
			if (_isSuper) {
				// 人物体型
				if (_curSuperTime >= 0) {
					// Giant time advances by one per frame only after the grow animation sets the
					// counter to 0.
					_curSuperTime++;
				}

				// 人物体型持续时间超过上限
				if (_curSuperTime > SuperTimeMax * 60) {
					// With the default 18 s limit this ends after 1080 frames, about 18 seconds at
					// 60 frames per second.
					super_End ();
				}
			}

			// _isDown makes one press give exactly one jump: it is set on the first frame the
			// button is held and cleared only when released.
			if (Input.GetMouseButton (0))
			{
				if (!_isDown) {
					_isDown = true;
					// The right quarter of the screen jumps right, the left quarter jumps left,
					// and the middle half keeps going straight; for example on a 1000-pixel screen
					// x 800 gives R and x 500 gives W.
					if (Input.mousePosition.x >= Screen.width * 0.75f) {
						JumpTo ("R");
					} else if(Input.mousePosition.x <= Screen.width * 0.25f) {
						JumpTo ("L");
					} else {
						JumpTo ("W");
					}
				}
			}
			else
			{
				_isDown = false;
			}

			// Keys are not gated by _isDown; a/left jump left, d/right jump right, s/down go
			// straight.
			if (Input.GetKeyDown ("a")) {
				JumpTo ("L");
			}

			if (Input.GetKeyDown ("d")) {
				JumpTo ("R");
			}
			if (Input.GetKeyDown ("s")) {
				JumpTo ("W");
			}

			if (Input.GetKeyDown ("left")) {
				JumpTo ("L");
			}

			if (Input.GetKeyDown ("right")) {
				JumpTo ("R");
			}

			if (Input.GetKeyDown ("down")) {
				JumpTo ("W");
			}

			break;
		}

	}

	void LateUpdate(){
		
		// 封面阶段
		if (_curState == 0) {
			// Shadow follows the cover role until it has dropped below local y -1.5, which happens
			// when it hops off the cover in Click_COVER_PLAY.
			if (_coverRoler != null) {
				if (_coverRoler.transform.localPosition.y < -1.5f) {
					return;
				}
				TargetPos = _coverRoler.transform.position;
				TargetPos.y = 0;
				Shadow.transform.position = TargetPos;

				TargetPos.y = 1;
				// Shadow width grows with the per-role factor and the cover parent's scale, and
				// opacity falls with height; for example P 0.8 gives alpha 0.64 × 0.353 - 0.1 ≈
				// 0.126.
				float P = getShadowP_Cover ();
				TargetPos.x = TargetPos.z = P * ShadowSizeParam [GameDataManager.gameParam.curRoler];
				Shadow.transform.localScale = TargetPos * _coverRoler.transform.parent.transform.localScale.x;
				_tempShadowColor.a = (P * P * ShadowAlpha - 0.1f);
				_tempShadowMaterial.color = _tempShadowColor;
			}
		} else if (_curState == 1)
		{
			if (_isStart) {
				// 移动摄像机
				TargetPos = MCamera.transform.position;
				// The camera leads the role by FollowXDis on x and closes about 4 * deltaTime of the
				// gap each frame.
				TargetPos.x = RolerContent.transform.position.x + FollowXDis;
				MCamera.transform.position = Vector3.Lerp (MCamera.transform.position,TargetPos, 4f*Time.deltaTime);

				// 移动玩家和阴影
				TargetPos = RolerContent.transform.position;

				TargetPos.y = 0;

				Shadow.transform.position = TargetPos;
				TargetPos.y = 1;
				float P = getShadowP();
				TargetPos.x = TargetPos.z = P * ShadowSizeParam [GameDataManager.gameParam.curRoler];

				Shadow.transform.localScale = TargetPos;
				_tempShadowColor.a = (P * P * ShadowAlpha - 0.1f);
				_tempShadowMaterial.color = _tempShadowColor;

			} else {
				TargetPos = RolerContent.transform.position;
				TargetPos.y = 0;

				Shadow.transform.position = TargetPos;

				// Before the run starts, opacity uses P rather than P squared; below the ground
				// the shadow is shrunk to zero and made clear once, and the alpha check stops this
				// from repeating every frame.
				if (RolerContent.transform.position.y >= 0) {
					TargetPos.y = 1;
					float P = getShadowP();
					TargetPos.x = TargetPos.z = P * ShadowSizeParam [GameDataManager.gameParam.curRoler];
	
					Shadow.transform.localScale = TargetPos;
					_tempShadowColor.a = (P * ShadowAlpha - 0.1f);
					_tempShadowMaterial.color = _tempShadowColor;
				} else if (_tempShadowColor.a > 0) {
					TargetPos.y = 1;
					TargetPos.x = TargetPos.z = 0f;

					Shadow.transform.localScale = TargetPos;
					_tempShadowColor.a = 0f;
					_tempShadowMaterial.color = _tempShadowColor;
				}
			}
		}
	}

	// 阴影面积
	float getShadowP(){
		// Returns 0 with no role or once it is below -0.1, so the shadow vanishes when falling off
		// the map.
		if (_curRoler == null) {
			return 0f;
		}

		if (RolerContent.transform.position.y <= -0.1f) {
			return 0f;
		}

		// Factor falls linearly with height and hits 0 at y ≈ 53.3; for example y 20 gives (80 -
		// 30) / 80 = 0.625, times scale 1 × 0.8 = 0.5, and a giant role at scale 1.5 gets 0.75 at
		// the same height.
		float P = 80f - RolerContent.transform.position.y * 1.5f;
		if (P < 0) {
			P = 0;
		} else {
			P /= 80f;
			P *= _curRoler.transform.localScale.x * 0.8f;
		}

		return P;
	}

	// 阴影面积
	float getShadowP_Cover(){
		if (_coverRoler == null) {
			return 0f;
		}

		if (_coverRoler.transform.position.y <= -0.1f) {
			return 0f;
		}

		float P = 80f - _coverRoler.transform.position.y * 1.5f;
		if (P < 0) {
			P = 0;
		} else {
			P /= 80f;
			P *= _coverRoler.transform.localScale.x * 0.8f;
		}

		return P;
	}

	// RLW为 R右跳 L左跳 W继续跳
	void JumpTo(string RLW, bool isSp = false) {
		// Ignored while the start animation, a fall or a cover transition has _isStart false.
		if (!_isStart) {
			return;
		}

		// The first jump of a run hides the tip panel.
		if (!_isRun) {
			_isRun = true;
			HideTips ();
		}

		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay (_curJumpSound, 0.6f);
		}

		// Stops any running move of the role so the new jump starts from where the role is now.
		RolerContent.transform.DOKill ();
		// The call advances the map; x, y and z are the target position and w carries the landing
		// type that the switch below handles.
		Vector4 nextP = MapManager.get.GoNextAndGetType (RLW);
		int targetIndex = MapManager.get.CurIndex;

		int jumpType = Mathf.FloorToInt (nextP.w);
		bool isShake = false;
		// 变大状态下踩到陷阱当作糖果处理
		if (_isSuper && jumpType == 2) {
			// A giant role landing on a trap takes it as a double candy, destroys the trap and
			// shakes the camera.
			jumpType = 3;
			isShake = true;
		}

		// 移动
		switch (jumpType) {
		// 跳转 再新浪方块上面
		case 0:
			// isSp marks the automatic follow-up jump after a trap bounce and gives it a higher
			// arc of 15.
			if (!isSp) {
				RolerContent.transform.DOJump (nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
			}
			else {
				RolerContent.transform.DOJump (nextP, 15, 1, JumpSpeed * 0.9f);
			}
			break;
		// 跳转 浪费跳跃
		case 1:
			// A miss: input stops and the role arcs 80 units down, with sideways offsets for the
			// left and right cases, and Drop then ends the game.
			_isStart = false;
			if (RLW == "L") {
				nextP.y -= 80;
				nextP.z += 20f;
				nextP.x += 20f;
				Drop (0, nextP);
			} else if(RLW == "R"){
				nextP.y -= 80;
				nextP.z -= 10f;
				nextP.x += 15f;
				Drop (0, nextP);
			}else{
				nextP.y -= 80;
				Drop (0, nextP);
			}


			break;
		// 跳转 陷阱
		case 2:
			// Blocks input in Update until the inserted callback clears it at 1.2 × JumpSpeed;
			// meanwhile the landing triggers an automatic forward jump.
			_isBack = true;
			nextP.y += 3;
	
			Sequence s = DOTween.Sequence ();
			s.Pause ();
			s.Append (RolerContent.transform.DOJump (nextP, 5, 1, JumpSpeed * 0.9f));
			s.AppendCallback (() => {
				JumpTo ("W", true);
			});
			s.InsertCallback (JumpSpeed * 1.2f, () => {
				_isBack = false;
			});
			s.Append (_curRoler.transform.DOShakeScale (0.3f, 0.4f, 3, 90, true));
			s.Play ();

			MapManager.get.TrapEffect (targetIndex);

			break;
		// 跳转 糖果
		case 3:
			RolerContent.transform.DOJump (nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
			Sequence s2 = DOTween.Sequence ();
			s2.Pause ();
			// The candy is consumed at three quarters of the jump, about when the role lands on
			// the cube.
			s2.InsertCallback (JumpSpeed * 0.75f, () => {
				MapManager.get.CubeClear(targetIndex);
				if (isShake) {
					EatSuger (nextP, 2);
					MapManager.get.TrapDestroy (targetIndex);
					Shake ();
				} else {
					EatSuger (nextP);
					MapManager.get.SugerEffect (targetIndex);
				}
			});
			s2.Play ();

			break;
		// 跳转 飞行道具
		case 4:
			// _isFly blocks input until fly_End; giant mode is cancelled before the flight and
			// maxFly counts the pickup for the witch achievement.
			_isFly = true;
			super_End ();
			GameDataManager.gameParam.maxFly++;
			Sequence s3 = DOTween.Sequence ();
			s3.Pause ();
			s3.Append (RolerContent.transform.DOJump (nextP, _isSuper ? 10 : 5, 1, JumpSpeed));
			s3.InsertCallback (JumpSpeed * 0.75f, () => {
				if (GameDataManager.gameParam.isSound) {
					AudioController.Instance.SoundPlay ("VFX_Item", 0.8f, 1f, 0.1f);
				}
				Instantiate (VFX_SP, RolerContent.transform.position, Quaternion.identity, transform);
				RolerContent.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0, 0f));
				MapManager.get.CubeClear (targetIndex);
			});
			s3.OnComplete (() => {
				fly_Begin (nextP);
			});
			s3.Play ();
			break;
		// 跳转 角色变大道具
		case 5:
			// _isSuper is set before the DOJump call so this jump already uses the giant arc
			// height of 10; super_Begin runs when the sequence ends.
			_isSuper = true;
			_curSuperTime = 0f;
			GameDataManager.gameParam.maxBig++;
			RolerContent.transform.DOJump (nextP, _isSuper ? 10 : 5, 1, JumpSpeed);
			Sequence s4 = DOTween.Sequence ();
			s4.Pause ();
			s4.InsertCallback (JumpSpeed * 0.75f, () => {
				if (GameDataManager.gameParam.isSound) {
					AudioController.Instance.SoundPlay ("VFX_Item", 0.7f);
				}
				Instantiate (VFX_SUPER, nextP, Quaternion.identity, RolerContent.transform);
				MapManager.get.CubeClear (targetIndex);
			});
			s4.AppendCallback (super_Begin);
			s4.Play ();

			break;
		}

		// 转向
		switch (RLW) {
		// Right and left both face the default direction; only straight jumps turn the role 180
		// degrees.
		case "R":
			RolerContent.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0, 0f));
			break;
		case "L":
			RolerContent.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0, 0f));
			break;
		case "W":
			RolerContent.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 180, 0f));
			break;
		}

	}

	// 启动飞行道具
	void fly_Begin(Vector4 nextP){
		// FlyReady returns how many cubes the flight crosses; the target moves that far along x
		// and the flight lasts 0.12 s per cube, so 10 cubes take 1.2 s.
		float MaxCount = MapManager.get.FlyReady ();
		nextP.x += MaxCount * MapManager.get.CubeSize;

		float beginX = RolerContent.transform.position.x;
		bool isDown = false;

		ROLE_SP.SetActive (true);
		RolerContent.transform.DOJump (nextP, 55, 1, MaxCount * 0.12f).SetEase (Ease.OutQuad).OnUpdate (()=>{
			if (!isDown) {
				// Each time the role passes one more cube width along x, MapManager gets one
				// FlyUpdate call and beginX moves on by a cube.
				if (RolerContent.transform.position.x - beginX >= MapManager.get.CubeSize) {
					MapManager.get.FlyUpdate ();
					beginX += MapManager.get.CubeSize;
				}
				// When one cube is left, a last FlyUpdate runs and fly_End is called; isDown keeps
				// this from running again in later updates.
				if (nextP.x - beginX <= MapManager.get.CubeSize) {
					MapManager.get.FlyUpdate ();
					isDown = true;
					fly_End ();
				}
			}
		});
	}

	// 结束飞行道具
	void fly_End(){
		_isFly = false;
		Instantiate (VFX_SP, RolerContent.transform.position, Quaternion.identity, transform);
		ROLE_SP.SetActive (false);
	}

	// 人物变身
	void super_Begin(){
		// -1 marks the grow animation. Update counts only while the value is 0 or more, so giant
		// time starts when the scale-up finishes. A super_End during the grow kills it.
		_curSuperTime = -1;
		// The grow starts after 0.4 s with an elastic ease, and the giant jump sound is applied
		// when it actually starts.
		_curRoler.transform.DOScale (RoleSize_Super, 0.8f).SetDelay(0.4f).SetEase(Ease.OutElastic).OnComplete (()=>{
			if(_curSuperTime == -1){
				_curSuperTime = 0;
			}
		}).OnStart(()=>{
			_curJumpSound = "Jump_Super";
		});
	}

	// 人物恢复
	void super_End(){
		// -2 tells the grow's completion not to start the timer, and tells this shrink's own
		// completion it is still current; if super_Begin runs during the shrink it writes -1, so
		// _isSuper stays on.
		_curSuperTime = -2;
		// Killing without completing means an unfinished grow never runs its OnComplete.
		_curRoler.transform.DOKill ();
		_curRoler.transform.DOScale (RoleSize_Def, 0.8f).OnComplete (()=>{
			if(_curSuperTime == -2){
				_isSuper = false;
				_curSuperTime = 0;
				_curJumpSound = _defJumpSound;
			}
		});
	}

	// 引导提示方法
	void ShowTips_Guide(){
		GamePanel.SetActive (true);

		Left.color = Color.clear;
		Center.color = Color.clear;
		Right.color = Color.clear;

		TipPanel.GetComponent<CanvasGroup> ().alpha = 0f;
		TipPanel.GetComponent<CanvasGroup> ().DOFade (1f, 0.5f).SetDelay (0.2f);
		TipPanel.SetActive (true);


		// The hint sequence pulses center, left and right in turn, each 4 half-second yoyo fades,
		// about 6 seconds per cycle, repeating until HideTips kills it.
		if(_S == null){
			_S = DOTween.Sequence();
		}else{
			_S.Kill(false);
		}
		_S.Pause ();
		_S.SetDelay (0.8f);
		_S.Append (Center.DOFade (0.3f, 0.5f).SetLoops (4, LoopType.Yoyo).SetEase(Ease.Linear));
		_S.Append (Left.DOFade (0.3f, 0.5f).SetLoops (4, LoopType.Yoyo).SetEase(Ease.Linear));
		_S.Append (Right.DOFade (0.3f, 0.5f).SetLoops (4, LoopType.Yoyo).SetEase(Ease.Linear));
		_S.SetLoops (-1);
		_S.Play ();

		MapManager.get.ShowCubeTip();
	
	}

	void ShowTips_Static(){
		GamePanel.SetActive (true);
		Left.color = Color.clear;
		Center.color = Color.clear;
		Right.color = Color.clear;

		TipPanel.GetComponent<CanvasGroup> ().alpha = 0f;
		TipPanel.GetComponent<CanvasGroup> ().DOFade (1f, 0.5f).SetDelay (0.2f);
		TipPanel.SetActive (true);


	}

	void HideTips(){
		MapManager.get.HideCubeTip();

		// The pulsing sequence is killed only after the panel finishes fading out.
		TipPanel.GetComponent<CanvasGroup> ().DOFade (0f, 0.45f).OnComplete (()=>{

			if(_S != null){
				_S.Kill(false);
				_S = null;
			}

			TipPanel.SetActive (false);
		});
	}

	// 输了
	void Over(){

		// Hands the run's candy count to the saved data before the over panel reads it.
		GameDataManager.gameParam.addSuger = _curSugerCount;

		MapManager.get.Over ();
		GamePanel.SetActive (false);

		_curJumpSound = _defJumpSound;

		if (GameDataManager.gameParam.isMusic) {
			AudioController.Instance.BGMStop (2f);
		}

		// Shows the over panel 0.8 s later so the fall and music fade can play first.
		Sequence s = DOTween.Sequence ();
		s.Pause ();
		s.SetDelay (0.8f);
		s.AppendCallback (ShowOver);
		s.Play ();
	}

	public bool IsStart{
		get {
			return _isStart;
		}
	}

	public bool IsFly{
		get {
			return _isFly;
		}
	}

	public bool IsSuper{
		get {
			return _isSuper;
		}
		set {
			_isSuper = value;
		}
	}
	#endregion

	#region 外部调用
	public int CurState{
		get {
			return _curState;
		}
	}

	public string[][] AllUnlockParam {
		get {
			return RolerUnlockParam;
		}
	}

	public void GameStart(){
		
		// _isStart stays false through the drop-in animation, so input is ignored until the role
		// lands.
		_isStart = false;
		_curState = 1;

		// resetTime counts games started, which the 100games achievement reads.
		GameDataManager.gameParam.resetTime++;

		_curSugerCount = 0;

		// 取消变大
		_curSuperTime = 0;
		_isSuper = false;

		// Stops every running tween, including cover hops, flights and leftover giant animations,
		// before the new run is built.
		DOTween.KillAll (false);
		ROLE_SP.SetActive (false);

		RolerContent.transform.localScale = Vector3.one;
		RolerContent.transform.position = MapManager.get.InitAndGetBeginPos ();
		RolerContent.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0, 0f));

		if (_curRoler) {
			GameObject.Destroy (_curRoler);
			_curRoler = null;
		}
		// The in-game role is a fresh instance of the selected prefab, and its "R" child's
		// material starts fully transparent and fades in.
		_curRoler = GameObject.Instantiate (RolerList [GameDataManager.gameParam.curRoler], RolerContent.transform.position, Quaternion.identity, RolerContent.transform);
		_tempRolerMaterial = _curRoler.transform.Find ("R").GetComponent<MeshRenderer> ().material;
		Color tempC = _tempRolerMaterial.color;
		tempC.a = 0f;
		_tempRolerMaterial.color = tempC;


		// Shadow starts at the role's full size and base opacity until LateUpdate takes over.
		Shadow.transform.localScale = new Vector3 (ShadowSizeParam [GameDataManager.gameParam.curRoler], 1f, ShadowSizeParam [GameDataManager.gameParam.curRoler]);
		_tempShadowColor.a = ShadowAlpha;
		_tempShadowMaterial.color = _tempShadowColor;

		_defJumpSound = _curJumpSound = JumpSoundParam [GameDataManager.gameParam.curRoler];
		// BgIndex picks the theme pair; with music off the clips still start at volume 0.
		_curThemeMusic = ThemeMusicParam [MapManager.get.BgIndex];
		if (GameDataManager.gameParam.isMusic) {
			AudioController.Instance.BGMPlay (_curThemeMusic, 0.5f, 2f, 2);
		} else {
			AudioController.Instance.BGMPlay (_curThemeMusic, 0f, 0f, 2);
		}
		// 摄像机
		MCamera.orthographicSize = 40f;
		// The camera zooms out and descends over 2 × JumpSpeed, the same time the role takes to
		// fall.
		MCamera.DOOrthoSize (72f, JumpSpeed * 2);
		MCamera.transform.position = CameraInitPos;
		MCamera.transform.DOMoveY (20f, JumpSpeed * 2);


		_tempRolerMaterial.DOFade(1f, JumpSpeed * 1f);

		// 玩家
		Vector3 TargetP = RolerContent.transform.position;
		// The role starts 300 units above its begin position and falls in 2 × JumpSpeed, 0.7 s at
		// the default speed.
		TargetP.y += 300f;
		RolerContent.transform.position = TargetP;
		// Squash starts at 1.95 × JumpSpeed, just before landing, and the scale returns to normal
		// after the landing.
		_curRoler.transform.DOScaleY (0.8f, 0.15f).SetDelay (JumpSpeed * 1.95f);
		_curRoler.transform.DOScaleX (1.2f, 0.16f).SetDelay (JumpSpeed * 1.95f);
		_curRoler.transform.DOScaleZ (1.2f, 0.16f).SetDelay (JumpSpeed * 1.95f);
		RolerContent.transform.DOMoveY (0, JumpSpeed * 2f).OnComplete (() => {
			if (GameDataManager.gameParam.isSound) {
				AudioController.Instance.SoundPlay (_curJumpSound, 0.8f, 0.8f);
			}

			_curRoler.transform.DOScale (RoleSize_Def, 0.19f).SetDelay (0.16f);

			_isDown = false;
			_isFly = false;
			_isRun = false;
			_isStart = true;
			// Only the first game of a session shows the animated guide; later games show the
			// static tips.
			if (_isFirst) {
				_isFirst = false;
				ShowTips_Guide ();
			} else {
				ShowTips_Static ();
			}

		});
	}

	/// <summary>
	/// Stops input and the current motion; type 0 and type 1 end with Over.
	/// </summary>
	public void Drop(int type, Vector3 nextP) {
		_isStart = false;

		RolerContent.transform.DOKill ();
		switch (type) {
		// Type 0 arcs 34 units high over 2.4 × JumpSpeed and fades the role.
		case 0:
			RolerContent.transform.DOJump (nextP, 34, 1, JumpSpeed * 2.4f).OnComplete (Over);
			_tempRolerMaterial.DOFade (0f, JumpSpeed).SetDelay (JumpSpeed * 1.1f);
			break;
		case 1:
			// Type 1 falls straight to y -80 with no arc over 6 × JumpSpeed.
			nextP.y = -80f;
			RolerContent.transform.DOJump (nextP, 0, 1, JumpSpeed * 6f).OnComplete (Over);
			_tempRolerMaterial.DOFade (0f, JumpSpeed * 1.5f).SetDelay (JumpSpeed * 1.2f);
			break;
		// Type 2 only stops motion and input; no game-over follows.
		case 2:
			break;
		}

	}

	public void Shake(){
		MCamera.DOShakeRotation (0.17f, 1.5f);
	}

	/// <summary>
	/// A count of 2 is used when a giant role crushes a trap.
	/// </summary>
	public void EatSuger(Vector3 P, int count = 1){
		Instantiate (VFX_S, P, Quaternion.identity, transform);
		_curSugerCount+= count;
	}

	public void Click_COVER_PLAY(){
		// Works only once the cover is ready (_isStart).
		if (_isStart) {
			_defJumpSound = _curJumpSound = JumpSoundParam [GameDataManager.gameParam.curRoler];
			if (GameDataManager.gameParam.isSound) {
				AudioController.Instance.SoundPlay (_curJumpSound, 0.7f);
			}

			_coverRoler.transform.DOKill ();

			// The cover role hops off toward -40 on x and -80 on y and fades, which also takes it
			// below the -1.5 limit LateUpdate uses to stop the cover shadow.
			Vector3 P = _coverRoler.transform.position;
			P.x -= 40f;
			P.y -= 80f;
			_coverRoler.transform.DOJump (P, 34, 1, JumpSpeed * 2.4f);
			_coverRoler.transform.Find ("R").GetComponent<MeshRenderer> ().material.DOFade (0f, JumpSpeed).SetDelay (JumpSpeed * 1.1f);

			// 出去
			_curCover.transform.DOMoveY (250f, 2f).SetDelay (JumpSpeed * 2).OnComplete (() => {
				// After the cover has lifted away, it and its role are destroyed and the camera is
				// set to the game view before GameStart builds the run.
				GameObject.Destroy (_coverRoler);
				_coverRoler = null;
				GameObject.Destroy (_curCover);
				_curCover = null;
				MCamera.orthographicSize = 72f;
				MCamera.transform.rotation = Quaternion.Euler (new Vector3 (45, 45f, 0f));
				
				GameStart ();
			});
		}
	}

	public void Restart(){
		MapManager.get.RestartReady ();
	}
	#endregion


	public void ShowCover(){
		Cover (false);
	}

	/// <summary>
	/// Clears the new-role flag and saves it; isCover animates the camera to the side view, and
	/// otherwise the camera snaps there and the cover is rebuilt in selection mode.
	/// </summary>
	public void ShowSelect(bool isCover = true){
		GameDataManager.gameParam.hasNew = false;
		GameDataManager.Instance.writeData ();

		// State 3 stops the cover hop loop at its next landing and stops cover shadow updates.
		_curState = 3;
		_isStart = false;

		if (isCover) {
			MCamera.DOOrthoSize (36f, 0.7f).SetDelay (0.1f);

			MCamera.transform.DORotate (new Vector3 (0f, 90, 0f), 0.7f).SetDelay (0.1f);
		} else {
			MCamera.orthographicSize = 36f;
			MCamera.transform.rotation = Quaternion.Euler (new Vector3 (0, 90, 0f));

			Cover (false, true);
		}

	}

	/// <summary>
	/// Once the camera returns to the cover view, the cover state and the hop loop start again.
	/// </summary>
	public void CloseSelect(){
		MCamera.DOOrthoSize (72f, 1f).SetDelay (0.2f);
		MCamera.transform.DORotate (new Vector3 (45, 45f, 0f), 1f).SetDelay (0.2f).OnComplete (()=>{
			_curState = 0;
			_isStart = true;

			_coverRoler.transform.DOKill();
			_coverRoler.transform.DOJump (_coverRoler.transform.position, 7f, 1, JumpSpeed * 0.3f)
				.SetDelay (Random.Range (1, 3))
				.SetLoops (-1).OnStepComplete (() => {
					if (GameDataManager.gameParam.isSound) {
						AudioController.Instance.SoundPlay (_curJumpSound, 0.6f);
					}
					if(_curState != 0){
						_coverRoler.transform.DOKill();
					}
				});
		});
	}

	/// <summary>
	/// Needs _curCover present; replaces the cover role with the current selection and resets both
	/// jump sounds to that role's default.
	/// </summary>
	public void ChangeRoler(){
		if (_coverRoler != null) {
			_coverRoler.transform.DOKill();
			GameObject.Destroy (_coverRoler);
			_coverRoler = null;
		}

		_coverRoler = GameObject.Instantiate (RolerList [GameDataManager.gameParam.curRoler], _curCover.transform.Find ("Roler").transform.position, Quaternion.identity, _curCover.transform.Find ("Roler").transform);
		_coverRoler.transform.rotation = Quaternion.Euler (new Vector3 (0f, 180, 0f));
		_defJumpSound = _curJumpSound = JumpSoundParam [GameDataManager.gameParam.curRoler];
	}

	public void SelectPlay(){
		// Sets the state and _isStart that Click_COVER_PLAY requires, so play can start straight
		// from selection.
		_curState = 0;
		_isStart = true;
		Click_COVER_PLAY ();
	}

	// 游戏结束的界面提示
	public void ShowOver(){
		UIManager.Instance.pushPanel (UIPanelType.OverPanel);
	}

	/// <summary>
	/// RolerConfig must hold at least as many characters as there are unlock rules. Rule A unlocks
	/// at once; B compares curSuger, C maxDis, and D adsTime (or passes when ads are off) against
	/// the number in the rule's second entry.
	/// </summary>
	public void CheckRolerUnlock(){
		bool gotIt = false;
		for (int i = 0; i < RolerUnlockParam.Length; i++) {
			gotIt = false;
			// Only locked roles are checked; any rule that passes sets hasNew.
			if (GameDataManager.gameParam.RolerConfig [i] == '0') {
				switch (get.AllUnlockParam [i] [0]) {
				case "A":
					gotIt = true;
					// For A the character at the role's index is replaced with '1', for example
					// "0000" with i = 0 becomes "1000"; RolerConfig is changed only in this case.
					string tempStr = GameDataManager.gameParam.RolerConfig;
					tempStr = tempStr.Remove (i,1);
					tempStr = tempStr.Insert (i,"1");
					GameDataManager.gameParam.RolerConfig = tempStr;
					break;
				case "B":
					if (GameDataManager.gameParam.curSuger >= int.Parse(get.AllUnlockParam [i] [1])) {
						gotIt = true;
					}
					break;
				case "C":
					if (GameDataManager.gameParam.maxDis >= int.Parse(get.AllUnlockParam [i] [1])) {
						gotIt = true;
					}
					break;
				case "D":
					if (GameDataManager.gameParam.adsTime >= int.Parse(get.AllUnlockParam [i] [1]) || GameDataManager.gameParam.isShowAds == false) {
						gotIt = true;
					}
					break;
				case "E":
				
					break;
				}
			}

			if (gotIt) {
				GameDataManager.gameParam.hasNew = true;
			}
		}

		// Saves on every call, even when nothing changed.
		GameDataManager.Instance.writeData ();
	}

	public void CheckAchievements(){
		// Does nothing when the game service is not running.
		if (Singleton_Normal<GameServerManager>.Instance.IsWorking == false) {
			return;
		}
			
		bool gotIt = false;

		// Each achievement is unlocked only when its threshold is met and its reported progress is
		// still 0 or less.
		if (GameDataManager.gameParam.maxDis >= 50 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("50points") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("50points");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxDis >= 100 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("100points") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("100points");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxDis >= 200 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("200points") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("200points");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxDis >= 500 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("500points") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("500points");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxDis >= 1000 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("1000points") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("1000points");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxSuger >= 100 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("100candies") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("100candies");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxSuger >= 500 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("500candies") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("500candies");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxSuger >= 1000 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("1000candies") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("1000candies");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxSuger >= 2000 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("2000candies") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("2000candies");
			gotIt = true;
		}

		int tempCount = 0;
		// Counts the '1' characters in RolerConfig, for example "1101" gives 3, for the
		// character-count achievements.
		for (int i = 0; i < GameDataManager.gameParam.RolerConfig.Length; i++) {
			tempCount += GameDataManager.gameParam.RolerConfig [i] == '1' ? 1 : 0;
		}

		if (tempCount >= 5 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("5characters") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("5characters");
			gotIt = true;
		}

		if (tempCount >= 10 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("10characters") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("10characters");
			gotIt = true;
		}

		if (tempCount >= 15 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("15characters") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("15characters");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxFly >= 50 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("witch") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("witch");
			gotIt = true;
		}

		if (GameDataManager.gameParam.maxBig >= 50 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("giant") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("giant");
			gotIt = true;
		}

		if (GameDataManager.gameParam.resetTime >= 100 && Singleton_Normal<GameServerManager>.Instance.GetAchievementProgress ("100games") <= 0f) {
			Singleton_Normal<GameServerManager>.Instance.UnlockAchievement ("100games");
			gotIt = true;
		}

		// One notification sound for the whole call, however many achievements unlocked.
		if (gotIt && GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay ("Notification_Smooth", 0.6f);
		}
	}
}
