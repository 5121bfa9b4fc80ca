// Stand-in for iTween: MoveTo, ScaleTo and RotateTo run as a component on the target and report "oncomplete" by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeOutExpo,
		easeInBack,
		easeOutBack,
		easeInBounce,
		easeOutBounce,
	}

	public string type;
	public bool isRunning;

	Hashtable tweenArguments;
	float time = 1f;
	float delay = 0f;
	EaseType easeType = EaseType.easeOutExpo;
	bool isLocal;
	float runningTime;
	float percentage;
	Vector3 from;
	Vector3 to;
	Vector3[] path;

	/// <summary>
	/// Builds the argument table from name, value pairs.
	/// </summary>
	public static Hashtable Hash (params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			hashTable.Add(args[i], args[i + 1]);
		}
		return hashTable;
	}

	/// <summary>
	/// Moves to "position", or to "x", "y", "z" (the others stay), or along "path"; "islocal" for the local position.
	/// </summary>
	public static void MoveTo (GameObject target, Hashtable args) { Launch(target, args, "move"); }

	/// <summary>
	/// Scales (always the local scale) to "scale", or to "x", "y", "z".
	/// </summary>
	public static void ScaleTo (GameObject target, Hashtable args) { Launch(target, args, "scale"); }

	/// <summary>
	/// Rotates to the Euler angles "rotation", or "x", "y", "z".
	/// </summary>
	public static void RotateTo (GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

	/// <summary>
	/// Stops every tween of the object where it is, without its callback.
	/// </summary>
	public static void Stop (GameObject target)
	{
		foreach (iTween item in target.GetComponents<iTween>())
		{
			item.Dispose();
		}
	}

	static void Launch (GameObject target, Hashtable args, string type)
	{
		// Numbers may come as int or double; keys in any case.
		Hashtable cleaned = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object value = item.Value;
			if (value is int) value = (float)(int)value;
			else if (value is double) value = (float)(double)value;
			cleaned[item.Key.ToString().ToLower()] = value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.tweenArguments = cleaned;
		if (cleaned.Contains("time")) tween.time = (float)cleaned["time"];
		if (cleaned.Contains("delay")) tween.delay = (float)cleaned["delay"];
		if (cleaned.Contains("easetype")) tween.easeType = (EaseType)cleaned["easetype"];
		if (cleaned.Contains("islocal")) tween.isLocal = (bool)cleaned["islocal"];
	}

	void Update ()
	{
		if (!isRunning)
		{
			if (tweenArguments == null) return;
			if (delay > 0f)
			{
				delay -= Time.deltaTime;
				return;
			}
			TweenStart();
		}
		if (!isRunning) return;
		if (percentage < 1f)
		{
			Apply();
			runningTime += Time.deltaTime;
			percentage = (time > 0f) ? runningTime / time : 1f;
		}
		else TweenComplete();
	}

	// Takes the start values when the delay is over; a running tween of the same kind on the object gives way.
	void TweenStart ()
	{
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item != this && item.isRunning && item.type == type) item.Dispose();
		}
		isRunning = true;
		Transform t = transform;
		if (type == "move")
		{
			from = to = isLocal ? t.localPosition : t.position;
			if (tweenArguments.Contains("path"))
			{
				Vector3[] points = (Vector3[])tweenArguments["path"];
				path = new Vector3[points.Length + 3];
				path[1] = from;
				System.Array.Copy(points, 0, path, 2, points.Length);
				path[0] = path[1] + (path[1] - path[2]);
				path[path.Length - 1] = path[path.Length - 2] + (path[path.Length - 2] - path[path.Length - 3]);
				return;
			}
			if (tweenArguments.Contains("position")) to = (Vector3)tweenArguments["position"];
		}
		else if (type == "scale")
		{
			from = to = t.localScale;
			if (tweenArguments.Contains("scale")) to = (Vector3)tweenArguments["scale"];
		}
		else
		{
			from = to = isLocal ? t.localEulerAngles : t.eulerAngles;
			if (tweenArguments.Contains("rotation")) to = (Vector3)tweenArguments["rotation"];
		}
		if (tweenArguments.Contains("x")) to.x = (float)tweenArguments["x"];
		if (tweenArguments.Contains("y")) to.y = (float)tweenArguments["y"];
		if (tweenArguments.Contains("z")) to.z = (float)tweenArguments["z"];
		if (type == "rotate") to = new Vector3(Clerp(from.x, to.x), Clerp(from.y, to.y), Clerp(from.z, to.z));
	}

	void Apply ()
	{
		float e = Ease(easeType, percentage);
		Vector3 value = (path != null) ? Interp(Mathf.Clamp01(e)) : from + (to - from) * e;
		Transform t = transform;
		if (type == "scale") t.localScale = value;
		else if (type == "move")
		{
			if (isLocal) t.localPosition = value;
			else t.position = value;
		}
		else if (isLocal) t.localEulerAngles = value;
		else t.eulerAngles = value;
	}

	void TweenComplete ()
	{
		Hashtable args = tweenArguments;
		percentage = 1f;
		Apply();
		Dispose();
		if (args.Contains("oncomplete"))
		{
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Dispose ()
	{
		isRunning = false;
		tweenArguments = null;
		Destroy(this);
	}

	// An end angle more than half a turn away is taken one turn nearer, as iTween does.
	static float Clerp (float start, float end)
	{
		if ((end - start) < -180f) return start + ((360f - start) + end);
		if ((end - start) > 180f) return start - ((360f - end) + start);
		return end;
	}

	// Catmull-Rom spline through the path, each section an equal share of the time.
	Vector3 Interp (float t)
	{
		int numSections = path.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * (float)numSections), numSections - 1);
		float u = t * (float)numSections - (float)currPt;
		Vector3 a = path[currPt];
		Vector3 b = path[currPt + 1];
		Vector3 c = path[currPt + 2];
		Vector3 d = path[currPt + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>
	/// Share of the way from start to end at the given share of the time.
	/// </summary>
	static float Ease (EaseType type, float value)
	{
		const float s = 1.70158f;
		switch (type)
		{
		case EaseType.easeInOutCubic:
			value /= .5f;
			if (value < 1f) return 0.5f * value * value * value;
			value -= 2f;
			return 0.5f * (value * value * value + 2f);
		case EaseType.easeInQuart:
			return value * value * value * value;
		case EaseType.easeOutQuart:
			value--;
			return -(value * value * value * value - 1f);
		case EaseType.easeOutExpo:
			return -Mathf.Pow(2f, -10f * value) + 1f;
		case EaseType.easeInBack:
			return value * value * ((s + 1f) * value - s);
		case EaseType.easeOutBack:
			value -= 1f;
			return value * value * ((s + 1f) * value + s) + 1f;
		case EaseType.easeInBounce:
			return 1f - Ease(EaseType.easeOutBounce, 1f - value);
		case EaseType.easeOutBounce:
			if (value < (1f / 2.75f)) return 7.5625f * value * value;
			if (value < (2f / 2.75f)) { value -= (1.5f / 2.75f); return 7.5625f * value * value + .75f; }
			if (value < (2.5f / 2.75f)) { value -= (2.25f / 2.75f); return 7.5625f * value * value + .9375f; }
			value -= (2.625f / 2.75f);
			return 7.5625f * value * value + .984375f;
		default:
			return value;
		}
	}
}
