using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// The road of cubes that the role jumps along. Cube i lies at BeginPos.x + i * CubeSize in one of three
// lanes, z = -CubeSize, 0 or +CubeSize, with its top at y = 0. Each cube object is named "Cube_i" and placed
// at the centre of its top (its world z gives the lane); its item is a child named as the item's prefab
// (TrapPref, SugerPref, FlyPref or SuperPref), and the guide mark a child named as TipPref.
public class MapManager : MonoBehaviour {
	public static MapManager get;

	// 方块类型: 0 plain, 1 miss (only returned), 2 trap, 3 candy, 4 flight, 5 giant
	class CubeData {
		public string step;
		public int lane;
		public int type;
		public GameObject cube;
		public GameObject item;
	}

	[Header("预制体")]
	public GameObject CubePref;
	public GameObject TrapPref;
	public GameObject SugerPref;
	public GameObject FlyPref;
	public GameObject SuperPref;
	public GameObject TipPref;

	[Header("尺寸")]
	public float CubeSize = 12f;
	// The camera starts at x = 64 and leads the role by 4, so the road begins at x = 60.
	public Vector3 BeginPos = new Vector3 (60f, 0f, 0f);

	[Header("数量")]
	public int StartCount = 5;
	public int FlyCount = 10;
	public int AheadCount = 16;
	public int BehindCount = 8;

	[Header("道具概率")]
	public float TrapOdds = 0.1f;
	public float SugerOdds = 0.15f;
	public float FlyOdds = 0.02f;
	public float SuperOdds = 0.02f;

	private List<CubeData> _cubes = new List<CubeData> ();
	private int _curIndex = 0;
	private int _bgIndex = 0;
	private int _clearIndex = 0;
	// Cubes still to lay straight ahead and plain: after the start, a trap or a flight item.
	private int _forceCount = 0;
	private GameObject _tip;

	void Awake(){
		get = this;
	}

	public int CurIndex{
		get {
			return _curIndex;
		}
	}

	public int BgIndex{
		get {
			return _bgIndex;
		}
	}

	public Vector3 InitAndGetBeginPos(){
		for (int i = 0; i < _cubes.Count; i++) {
			DestroyCube (_cubes [i]);
		}
		_cubes.Clear ();
		_tip = null;

		_curIndex = 0;
		_clearIndex = 0;
		_bgIndex = Random.Range (0, 3);

		_forceCount = StartCount;
		LayAhead ();

		return CubePos (0);
	}

	// RLW: L one lane toward +z, W the same lane, R one lane toward -z
	public Vector4 GoNextAndGetType(string RLW){
		LayAhead ();
		CubeData next = _cubes [_curIndex + 1];
		if (next.step == RLW) {
			_curIndex++;
			LayAhead ();
			Vector4 P = CubePos (_curIndex);
			P.w = next.type;
			return P;
		}

		// 跳空: where the jump comes down beside the road
		Vector4 missP = CubePos (_curIndex);
		missP.x += CubeSize;
		missP.z += StepToLane (RLW) * CubeSize;
		missP.w = 1;
		return missP;
	}

	public int FlyReady(){
		LayAhead ();
		return FlyCount;
	}

	public void FlyUpdate(){
		_curIndex++;
		LayAhead ();
	}

	public void CubeClear(int index){
		CubeData c = _cubes [index];
		c.type = 0;
		if (c.item) {
			c.item.transform.DOKill ();
			GameObject.Destroy (c.item);
		}
		c.item = null;
	}

	public void SugerEffect(int index){
		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay ("VFX_Item", 0.5f, 1.4f);
		}
		Punch (index, 0.85f);
	}

	public void TrapEffect(int index){
		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay ("VFX_Item", 0.6f, 0.6f);
		}
		CubeData c = _cubes [index];
		if (c.item) {
			c.item.transform.DOKill ();
			c.item.transform.localScale = TrapPref.transform.localScale;
			c.item.transform.DOScaleY (TrapPref.transform.localScale.y * 1.5f, 0.1f).SetLoops (2, LoopType.Yoyo);
		}
		Punch (index, 0.8f);
	}

	public void TrapDestroy(int index){
		CubeClear (index);
		if (GameDataManager.gameParam.isSound) {
			AudioController.Instance.SoundPlay ("VFX_Item", 0.8f, 0.5f);
		}
		CubeData c = _cubes [index];
		if (c.cube) {
			c.cube.transform.DOKill ();
			c.cube.transform.DOShakeScale (0.3f, 0.3f, 5, 90, false);
		}
	}

	// 引导: marks the cube to jump to
	public void ShowCubeTip(){
		HideCubeTip ();
		LayAhead ();
		CubeData c = _cubes [_curIndex + 1];
		_tip = Make (TipPref, CubePos (_curIndex + 1), c.cube.transform);
		_tip.transform.DOScaleY (TipPref.transform.localScale.y * 1.3f, 0.5f).SetLoops (-1, LoopType.Yoyo);
	}

	public void HideCubeTip(){
		if (_tip) {
			_tip.transform.DOKill ();
			GameObject.Destroy (_tip);
		}
		_tip = null;
	}

	public void Over(){
		if (_curIndex > GameDataManager.gameParam.maxDis) {
			GameDataManager.gameParam.maxDis = _curIndex;
		}
	}

	public void RestartReady(){
		GameManager.get.GameStart ();
	}

	// 铺路: keeps AheadCount cubes ahead of the role and BehindCount behind it
	void LayAhead(){
		while (_cubes.Count <= _curIndex + Mathf.Max (AheadCount, FlyCount + 2)) {
			AddCube ();
		}
		while (_clearIndex < _curIndex - BehindCount) {
			DestroyCube (_cubes [_clearIndex]);
			_clearIndex++;
		}
	}

	void AddCube(){
		CubeData c = new CubeData ();
		int index = _cubes.Count;
		int lastLane = index > 0 ? _cubes [index - 1].lane : 0;

		if (index == 0 || _forceCount > 0) {
			c.step = "W";
			c.type = 0;
			if (index > 0) {
				_forceCount--;
			}
		} else {
			// The road never leaves the three lanes.
			int step = Random.Range (-1, 2);
			if (lastLane + step > 1 || lastLane + step < -1) {
				step = 0;
			}
			c.step = step > 0 ? "L" : (step < 0 ? "R" : "W");
			c.type = RandomType ();
		}
		c.lane = lastLane + StepToLane (c.step);
		_cubes.Add (c);

		c.cube = Make (CubePref, CubePos (index), transform);
		c.cube.name = "Cube_" + index;

		// After a trap the next cube is straight ahead, after a flight item the next FlyCount cubes.
		GameObject[] itemPrefs = new GameObject[] { null, null, TrapPref, SugerPref, FlyPref, SuperPref };
		if (c.type != 0) {
			c.item = Make (itemPrefs [c.type], CubePos (index), c.cube.transform);
			_forceCount = c.type == 2 ? 1 : (c.type == 4 ? FlyCount : 0);
		}
	}

	int RandomType(){
		float r = Random.Range (0f, 1f);
		float[] odds = new float[] { TrapOdds, SugerOdds, FlyOdds, SuperOdds };
		for (int i = 0; i < odds.Length; i++) {
			r -= odds [i];
			if (r < 0) {
				return i + 2;
			}
		}
		return 0;
	}

	int StepToLane(string RLW){
		return RLW == "L" ? 1 : (RLW == "R" ? -1 : 0);
	}

	Vector3 CubePos(int index){
		return new Vector3 (BeginPos.x + index * CubeSize, 0f, _cubes [index].lane * CubeSize);
	}

	GameObject Make(GameObject pref, Vector3 P, Transform parent){
		GameObject obj = GameObject.Instantiate (pref, P, Quaternion.identity, parent);
		obj.name = pref.name;
		return obj;
	}

	// 方块下压
	void Punch(int index, float scaleY){
		CubeData c = _cubes [index];
		if (c.cube) {
			c.cube.transform.DOKill ();
			c.cube.transform.localScale = CubePref.transform.localScale;
			c.cube.transform.DOScaleY (CubePref.transform.localScale.y * scaleY, 0.08f).SetLoops (2, LoopType.Yoyo);
		}
	}

	void DestroyCube(CubeData c){
		if (c.cube) {
			c.cube.transform.DOKill ();
			GameObject.Destroy (c.cube);
		}
		c.cube = null;
		c.item = null;
	}
}
