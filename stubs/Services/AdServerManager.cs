// Stand-in for the ad service: it shows no ads, it only says that it was started.
using System;

public class AdServerManager : Singleton_Normal<AdServerManager> {
	public void init() {
		Console.WriteLine ("[ads] started");
	}
}
