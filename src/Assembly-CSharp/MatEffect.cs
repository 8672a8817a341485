/*
 * Drives a set of global shader effects: colour, boss colour, curve, role and scene illumination,
 * and sky fog. SmartUpdate advances them by the real time since its last call. When auto-curve is
 * on, AutoCurve steers the curve toward random targets after random pauses instead. Init resets
 * every effect and writes its initial value to the shader.
 */
using UnityEngine;

public class MatEffect : MonoBehaviour
{
	private BetterList<Material> mMats;

	public VectorEffect mEffectColor;

	public VectorEffect mEffectBossColor;

	public VectorEffect mEffectCurve;

	public VectorEffect mEffectIllumRole;

	public VectorEffect mEffectIllumScene;

	public FloatEffect mEffectSkyFog;

	private float mDelayTimeCurve;

	private float mTimeStartDelay;

	private float mLastTime;

	public static float AUTOCURVE_DELAYTIME_MIN = 1f;

	public static float AUTOCURVE_DELAYTIME_MAX = 2f;

	public bool mIsAutoCurve;

	public Vector4 DefaultCurve = new Vector4(-50f, -40f, 0f, 0f);

	public Vector4 MaxCurve = new Vector4(100f, 50f, 0f, 0f);

	public Vector4 MinCurve = new Vector4(10f, 30f, 0f, 0f);

	public float mSpeedCurve = 6f;

	public Color ColorBossRed = new Color(246f / 255f, 67f / 255f, 130f / 255f, 1f);

	public Color ColorNight = new Color(32f / 255f, 138f / 255f, 227f / 255f, 1f);

	private void Awake()
	{
		mMats = new BetterList<Material>();
		mEffectColor = new VectorEffect("_Color", Color.white);
		mEffectBossColor = new VectorEffect("_BossColor", Color.white);
		mEffectCurve = new VectorEffect("_Curve", DefaultCurve);
		mEffectIllumRole = new VectorEffect("_IllumRole", new Vector4(1f, 0f, 0f, 0f));
		mEffectIllumScene = new VectorEffect("_IllumScene", new Vector4(1f, 0f, 0f, 0f));
		mEffectSkyFog = new FloatEffect("_SkyFog", 0f);
		Init();
	}

	public void Init()
	{
		mMats.Clear();
		mEffectColor.Init();
		mEffectBossColor.Init();
		mEffectCurve.Init();
		mEffectIllumRole.Init();
		mEffectIllumScene.Init();
		mEffectSkyFog.Init();
		mIsAutoCurve = false;
		mDelayTimeCurve = 0f;
		mTimeStartDelay = 0f;
	}

	public void Add(GameObject obj)
	{
	}

	public void Add(Material mat)
	{
	}

	public void Clear()
	{
		Init();
	}

	public void SmartUpdate()
	{
		float num = Time.realtimeSinceStartup - mLastTime;
		mLastTime = Time.realtimeSinceStartup;
		// Gaps over one second are skipped rather than letting the effects jump. This includes the
		// first call after a long startup, while mLastTime is still 0.
		if (!(num > 1f))
		{
			mEffectColor.Update(num);
			mEffectBossColor.Update(num);
			mEffectIllumRole.Update(num);
			mEffectIllumScene.Update(num);
			if (mIsAutoCurve)
			{
				AutoCurve(num);
			}
			else
			{
				mEffectCurve.Update(num);
			}
		}
	}

	public void StartAutoCurve()
	{
		mIsAutoCurve = true;
	}

	public void StopAutoCurve()
	{
		mIsAutoCurve = false;
	}

	private void AutoCurve(float dt)
	{
		// Cycles three states: finish the running change, pick a pause of 1 to 2 seconds, then
		// start a new random target once that pause has passed.
		if (mEffectCurve.IsChanging())
		{
			mEffectCurve.Update(dt);
		}
		else if (mDelayTimeCurve <= 0f)
		{
			mTimeStartDelay = Time.realtimeSinceStartup;
			mDelayTimeCurve = UnityEngine.Random.Range(AUTOCURVE_DELAYTIME_MIN, AUTOCURVE_DELAYTIME_MAX);
		}
		else if (Time.realtimeSinceStartup - mTimeStartDelay > mDelayTimeCurve)
		{
			Vector4 vector = new Vector4(UnityEngine.Random.Range(MinCurve.x, MaxCurve.x), UnityEngine.Random.Range(MinCurve.y, MaxCurve.y), UnityEngine.Random.Range(MinCurve.z, MaxCurve.z), UnityEngine.Random.Range(MinCurve.w, MaxCurve.w));
			// y is drawn from 30 to 50 and negated only when the current y is positive; otherwise
			// the clamp below sets it to -5.
			if (mEffectCurve.GetCurrent().y > 0f)
			{
				vector.y = 0f - vector.y;
			}
			if (vector.y > -5f)
			{
				vector.y = -5f;
			}
			if (UnityEngine.Random.value < 0.5)
			{
				// x is drawn from 10 to 100 and made negative half the time.
				vector.x = 0f - vector.x;
			}
			// The duration is distance over mSpeedCurve: from (-50,-40,0,0) to (60,-5,0,0) the
			// distance is about 115.4, so the change takes about 19.2 seconds.
			mEffectCurve.Start(vector, Vector4.Distance(vector, mEffectCurve.GetCurrent()) / mSpeedCurve);
			mTimeStartDelay = 0f;
			mDelayTimeCurve = 0f;
		}
	}
}
