// Stand-in for the store's billing service. It answers unpaid: nothing is owned and a purchase fails, unless a
// test's own call to Pay lets the next purchase go through.
using System;
using System.Collections.Generic;

public class BillingServerManager : Singleton_Normal<BillingServerManager> {
	private bool _isWorking = false;
	private bool _isPaid = false;
	private HashSet<string> _owned = new HashSet<string> ();
	private Action<string, bool> _purchaseResult;
	private Action<bool> _restoreResult;

	public bool IsWorking {
		get {
			return _isWorking;
		}
	}

	public void init() {
		_isWorking = true;
	}

	// Only for tests: the next Buy goes through and its product is owned.
	public void Pay() {
		_isPaid = true;
	}

	public bool IsProductPurchased(string id) {
		return _owned.Contains (id);
	}

	public void addPurchaseResulCalFun(Action<string, bool> fn) {
		_purchaseResult = fn;
	}

	public void addRestoreResulCalFun(Action<bool> fn) {
		_restoreResult = fn;
	}

	public void Buy(string id) {
		bool isPaid = _isPaid;
		_isPaid = false;
		if (isPaid) {
			_owned.Add (id);
		}
		Console.WriteLine ("[billing] buy " + id + (isPaid ? ": paid" : ": canceled"));
		if (_purchaseResult != null) {
			_purchaseResult (id, isPaid);
		}
	}

	public void Consume(string id) {
		_owned.Remove (id);
	}

	public void RestorePurchases() {
		if (_restoreResult != null) {
			_restoreResult (true);
		}
	}
}
