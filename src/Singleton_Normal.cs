// 普通单例，第一次使用时创建
public class Singleton_Normal<T> where T : new() {
	private static T _instance;

	public static T Instance {
		get {
			// The object is made on first read; later reads return the same one.
			if (_instance == null) {
				_instance = new T ();
			}
			return _instance;
		}
	}
}
