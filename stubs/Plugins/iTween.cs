// Stand-in for the iTween tweening library: MoveTo moves an object's y over game time in the engine's frames, then
// sends the "oncomplete" message to it.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float from, to, duration, elapsed;
	string oncomplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position.y;
		tween.to = (float)args["y"];
		tween.duration = (float)args["time"];
		tween.oncomplete = args["oncomplete"] as string;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Vector3 p = transform.position;
		p.y = from + (to - from) * Mathf.Clamp01(elapsed / duration);
		transform.position = p;
		if (elapsed < duration) return;
		Destroy(this);
		if (oncomplete != null) gameObject.SendMessage(oncomplete);
	}
}
