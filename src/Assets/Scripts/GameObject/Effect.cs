/*
 * Spawns and places combat and item visual effects, and builds randomised rising Catmull-Rom paths
 * from control points. Effect prefabs are loaded through Resources by path, or handed to shared
 * Unit objects via UseObj. Hit positions come from a unit control's centre and radius or from the
 * monster director. The nested Aura class holds one unit's skill aura objects and five slots of
 * abnormal-state effects. In each slot, a list of states keeps the shown state at index 0, and
 * only that state has a live effect object, which is swapped whenever the front changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect
{
	private static readonly Color[]
		damagePointColors = new Color[7]
		{
			new Color(1.0f, 0.1f, 0.0f, 1.0f),
			new Color(1.0f, 0.1f, 0.0f, 1.0f),
			Color.white,
			new Color(1.0f, 0.94f, 0.82f, 1.0f),
			new Color(0.5f, 1.0f, 0.0f, 1.0f),
			new Color(0.3f, 0.5f, 1.0f, 1.0f),
			new Color(0.8f, 0.3f, 1.0f, 1.0f),
		};

	public static readonly float[]
		damagePointOffset = new float[10]
        {
			0.09000f,
			0.05999f,
            0.08666f,
			0.09000f,
			0.09000f,
			0.08666f,
			0.09000f,
			0.08666f,
			0.09000f,
			0.09000f,
		};

	/// <summary>
	/// Spawns the prefab at damagePosition facing damageDirection, and a critical hit adds a second
	/// copy at the same pose. If the path does not load a GameObject, the cast gives null and
	/// Instantiate throws.
	/// </summary>
	public static void loadEfxMonsterDamage(Vector3 damagePosition, Vector3 damageDirection, string damageObjPath, Element.types elementType, bool criticalFlag)
	{
		GameObject prefabMonsterDamage = Resources.Load(damageObjPath) as GameObject;
		Object.Instantiate(prefabMonsterDamage, damagePosition, Quaternion.LookRotation(damageDirection, Vector3.up));
		if (criticalFlag)
		{
			Object.Instantiate(prefabMonsterDamage, damagePosition, Quaternion.LookRotation(damageDirection, Vector3.up));
		}
	}

	public static void loadEfxDamagePoint(Transform parentNode, Vector3 damagePosition, Vector3 damageWorldDirection, int damagePoint, ClientManager.damagePointTypes damageType, bool criticalFlag)
	{
	}

	public static void loadEfxDamageBreak(Vector3 damagePosition, Vector3 damageWorldDirection)
	{
		// Passes the pose and 1.2f to UseObj on the shared Unit.damagePartBreak object instead of
		// instantiating a prefab.
		Unit.damagePartBreak.UseObj(damagePosition, Quaternion.LookRotation(damageWorldDirection, Vector3.up), 1.2f);
	}

	public static void loadEfxDamageMiss(Vector3 damagePosition)
	{
		// A miss carries no direction, so identity rotation is used.
		Unit.damageMiss.UseObj(damagePosition, Quaternion.identity, 1.2f);
	}

	public static Vector3 getEfxCharacterDamagePos(ChaDirector chaDirector)
	{
		// Picks a random point inside a sphere of unitControl.radius around the transform position
		// plus unitControl.center. The centre offset is added without rotation, so it does not
		// turn with the transform.
		return chaDirector.transform.position + chaDirector.unitControl.center + Random.insideUnitSphere * chaDirector.unitControl.radius;
	}

	public static Vector3 getEfxMonsterDamagePos(MonDirector monDirector, int damageOnPartIndex, Vector3 damageDirection)
	{
		Vector3 damagePosition = monDirector.getDamagePosition(damageOnPartIndex);
		return damagePosition;
	}

	/// <summary>
	/// Moves horizontally by a random direction whose length lies between RandomMin and RandomMax,
	/// and raises the point by nextHeight.
	/// </summary>
	static Vector3 RandNextPos(Vector3 prevPos, float RandomMin, float RandomMax, float nextHeight)
	{
		Vector2 direction = Random.insideUnitCircle.normalized * Random.Range(RandomMin, RandomMax);
		return new Vector3(prevPos.x + direction.x, prevPos.y + nextHeight, prevPos.z + direction.y);
	}
	public static Vector3[] CreateSpline(Vector3 OriginPos, float Height, int Segment, int Sampler, float RandomRange)
	{
		// Builds Segment + 3 control points: a guide point one step below OriginPos, then
		// OriginPos, then Segment + 1 points, each one SegmentHeight higher with horizontal jitter
		// between RandomRange/2 and RandomRange. The first and last points only shape the curve,
		// so the path runs from RandPos[1] to RandPos[Segment + 1]. Segment and Sampler should be
		// at least 1.
		Vector3[] RandPos = new Vector3[Segment + 3];
        Vector3[] results;
		float SegmentHeight = Height / Segment;

		RandPos[0] = OriginPos + Vector3.down * SegmentHeight;
		RandPos[1] = OriginPos;

		for (int i = 2; i < RandPos.Length; i++)
			RandPos[i] = RandNextPos(RandPos[i - 1], RandomRange * 0.5f, RandomRange, SegmentHeight);

		// Each segment yields Sampler points (its start plus Sampler - 1 interpolated points), and
		// one final point is added. With Segment 2 and Sampler 3, results has 7 entries: [0] = P1,
		// [1] and [2] at t = 1/3 and 2/3, [3] = P2, then [4] and [5], and [6] = P3.
		results = new Vector3[Segment * Sampler + 1];
		float invSampler = 1.0f / Sampler;

		for (int i = 1; i < RandPos.Length - 2; i++)
		{
			results[(i - 1) * Sampler] = RandPos[i];

			for (int j = 0; j < Sampler - 1; j++)
			{
				results[(i - 1) * Sampler + j + 1] = MathX.CatmullRomSpline(RandPos[i - 1], RandPos[i], RandPos[i + 1], RandPos[i + 2], (j + 1) * invSampler);
			}
		}

		// The loop writes only segment starts and inner samples, so the end point of the last
		// segment is written here.
		results[results.Length - 1] = RandPos[RandPos.Length - 2];

		return results;
	}

    /// <summary>
    /// Works like the float overload, except the jitter length runs from RandomRange.x to
    /// RandomRange.y instead of from half the range to the full range.
    /// </summary>
    public static Vector3[] CreateSpline(Vector3 OriginPos, float Height, int Segment, int Sampler, Vector2 RandomRange)
    {
        Vector3[] RandPos = new Vector3[Segment + 3];
        Vector3[] results;
        float SegmentHeight = Height / Segment;

        RandPos[0] = OriginPos + Vector3.down * SegmentHeight;
        RandPos[1] = OriginPos;

        for (int i = 2; i < RandPos.Length; i++)
            RandPos[i] = RandNextPos(RandPos[i - 1], RandomRange.x, RandomRange.y, SegmentHeight);

        results = new Vector3[Segment * Sampler + 1];
        float invSampler = 1.0f / Sampler;

        for (int i = 1; i < RandPos.Length - 2; i++)
        {
            results[(i - 1) * Sampler] = RandPos[i];

            for (int j = 0; j < Sampler - 1; j++)
            {
                results[(i - 1) * Sampler + j + 1] = MathX.CatmullRomSpline(RandPos[i - 1], RandPos[i], RandPos[i + 1], RandPos[i + 2], (j + 1) * invSampler);
            }
        }

        results[results.Length - 1] = RandPos[RandPos.Length - 2];

        return results;
    }

    // 지정한 경로대로 스플라인한다
    public static Vector3[] CreateSpline(Vector3[] Pos, float invSampler)
    {
        // Pos[0] and the last element only guide the curve, so the output passes through Pos[1] to
        // Pos[Length - 2]. Pos needs at least four points to give any interpolated segment, and
        // invSampler must be positive or the inner loop never ends. Samples per segment follow
        // float accumulation: 0.25 adds points at 0.25, 0.5 and 0.75.
        List<Vector3> results = new List<Vector3>();

        for (int i = 1; i < Pos.Length - 2; i++)
		{
            results.Add(Pos[i]);

			for (float j = invSampler; j < 1f; j += invSampler)
			{
                results.Add(MathX.CatmullRomSpline(Pos[i - 1], Pos[i], Pos[i + 1], Pos[i + 2], j));
			}
		}
        results.Add(Pos[Pos.Length - 2]);

		return results.ToArray();
    }

	public static void playItemEfx(int itemBaseId, Transform node)
	{
		GameObject obj = null;
		// Id ranges map to prefabs: below 5, 5–9, 10–13 and 14–19 each get their own path, and
		// 20–98 reuse the first path. Ids of 99 and above spawn nothing.
		if (itemBaseId < 5) 
		{
			obj = Resources.Load("Efx/Item/objEfxItem_000001") as GameObject;
		
		}
		else if (itemBaseId < 10) 
		{
			obj = Resources.Load("Efx/Item/objEfxItem_000005")as GameObject;
		}
		else if (itemBaseId < 14) 
		{
			obj = Resources.Load("Efx/Item/objEfxItem_000010") as GameObject;
		}
		else if (itemBaseId < 20) 
		{
			obj = Resources.Load("Efx/Item/objEfxItem_000014") as GameObject;
		}
		else if (itemBaseId < 99) 
		{
			obj = Resources.Load("Efx/Item/objEfxItem_000001")as GameObject;
		}
		if (obj != null)
		{
			GameObject go = (GameObject)Object.Instantiate(obj);
			// Setting parent keeps the world position, so localPosition is reset afterwards to
			// place the effect at the node's origin. Rotation is set in world space.
			go.transform.parent = node;
			go.transform.localPosition = (Vector3)Vector2.zero;
			go.transform.rotation = Quaternion.identity;
		}
	}
	
	[System.Serializable]
	public class Aura
	{
		// 대상
		private Transform rootNode;
		private Transform headNode;
		private Transform centerNode;
		// 함수용
		private AbnormalState.states findState;
		// 캐릭터
		public int skillActive_Id;
		public List<SkillAura> skillActive_Objs;
		public int skillCharge_Id;
		public List<SkillAura> skillCharge_Objs;
		public Transform abnEmoticon_Obj;
		public List<AbnormalState> abnEmoticon_Stack;
		public Transform abnOverhead_Obj;
		public List<AbnormalState> abnOverhead_Stack;
		public Transform abnAura_Obj;
		public List<AbnormalState> abnAura_Stack;
		public Transform abnOnground_Obj;
		public List<AbnormalState> abnOnground_Stack;
		public Transform abnOnscreen_Obj;
		public List<AbnormalState> abnOnscreen_Stack;
		
		/// <summary>
		/// Skill ids start at -1, and the three anchors are kept for attaching abnormal-state
		/// effects.
		/// </summary>
		public Aura(Transform newRootNode, Transform newHeadNode, Transform newCenterNode)
		{
			skillActive_Id = -1;
			skillActive_Objs = new List<SkillAura>();
			skillCharge_Id = -1;
			skillCharge_Objs = new List<SkillAura>();
			abnEmoticon_Stack = new List<AbnormalState>();
			abnOverhead_Stack = new List<AbnormalState>();
			abnAura_Stack = new List<AbnormalState>();
			abnOnground_Stack = new List<AbnormalState>();
			abnOnscreen_Stack = new List<AbnormalState>();
			rootNode = newRootNode;
			headNode = newHeadNode;
			centerNode = newCenterNode;
		}
		public void addSkillActive(SkillAura auraNode)
		{
			skillActive_Objs.Add(auraNode);
		}
		public void addSkillCharge(SkillAura auraNode)
		{
			skillCharge_Objs.Add(auraNode);
		}
		public void clearSkillActive()
		{
			// Sends Clear to each live aura over a copy of the list, because SendMessage runs
			// receivers synchronously and they could change the list. Unity's null check skips
			// destroyed objects. The list is then replaced with a fresh one.
			SkillAura[] auraNodes = skillActive_Objs.ToArray();
			for (int i = 0; i < auraNodes.Length; i++)
			{
				if (auraNodes[i] != null)
				{
					auraNodes[i].transform.SendMessage("Clear", 0f, SendMessageOptions.DontRequireReceiver);
				}
			}
			skillActive_Objs.Clear();
			skillActive_Objs = new List<SkillAura>();
		}
		public void clearSkillCharge()
		{
			SkillAura[] auraNodes = skillCharge_Objs.ToArray();
			for (int i = 0; i < auraNodes.Length; i++)
			{
				if (auraNodes[i] != null)
				{
					auraNodes[i].transform.SendMessage("Clear", 0f, SendMessageOptions.DontRequireReceiver);
				}
			}
			skillCharge_Objs.Clear();
			skillCharge_Objs = new List<SkillAura>();
		}
		public void clearSkill_ByDamage()
		{
			clearSkillActive();
			clearSkillCharge();
		}
		public void addAbnormal(AbnormalState.states newState, int newLevel, float newEndTimeStamp)
		{
			// Builds the state only to read its effectStyle, which picks the slot and anchor: head
			// for Emoticon and Overhead, centre for Aura, root for Onground and Onscreen. Any
			// other style adds nothing.
			AbnormalState abnState = new AbnormalState(newState, newLevel, newEndTimeStamp, false, false);
			switch (abnState.effectStyle)
			{
				case AbnormalState.effectStyles.Emoticon:
					addAbnormal_Apply(abnState, ref abnEmoticon_Stack, ref abnEmoticon_Obj, headNode);
					break;
				case AbnormalState.effectStyles.Overhead:
					addAbnormal_Apply(abnState, ref abnOverhead_Stack, ref abnOverhead_Obj, headNode);
					break;
				case AbnormalState.effectStyles.Aura:
					addAbnormal_Apply(abnState, ref abnAura_Stack, ref abnAura_Obj, centerNode);
					break;
				case AbnormalState.effectStyles.Onground:
					addAbnormal_Apply(abnState, ref abnOnground_Stack, ref abnOnground_Obj, rootNode);
					break;
				case AbnormalState.effectStyles.Onscreen:
					addAbnormal_Apply(abnState, ref abnOnscreen_Stack, ref abnOnscreen_Obj, rootNode);
					break;
			}
		}
		private void addAbnormal_Apply(AbnormalState newAbnormalState, ref List<AbnormalState> refAbnX_Stack, ref Transform refAbnX_Obj, Transform parentNode)
		{
			// Drops any earlier entry of the same state, so each state appears once per stack, and
			// puts the new one in front. The slot's live effect is always replaced, even when the
			// same state is added again.
			findState = newAbnormalState.state;
			refAbnX_Stack.RemoveAll(chkExistAbnormal);
			refAbnX_Stack.Insert(0, newAbnormalState);
			if (refAbnX_Obj != null)
			{
				refAbnX_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				refAbnX_Obj = null;
			}
			refAbnX_Obj = loadAuraEfx(parentNode, newAbnormalState.effect);
		}
		/// <summary>
		/// Sends Clear to every live slot effect and empties all five stacks. Skill auras are left
		/// as they are.
		/// </summary>
		public void clearAbnormalAll()
		{
			if (abnEmoticon_Obj != null)
			{
				abnEmoticon_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				abnEmoticon_Obj = null;
			}
			if (abnOverhead_Obj != null)
			{
				abnOverhead_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				abnOverhead_Obj = null;
			}
			if (abnAura_Obj != null)
			{
				abnAura_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				abnAura_Obj = null;
			}
			if (abnOnground_Obj != null)
			{
				abnOnground_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				abnOnground_Obj = null;
			}
			if (abnOnscreen_Obj != null)
			{
				abnOnscreen_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
				abnOnscreen_Obj = null;
			}
			abnEmoticon_Stack.Clear();
			abnEmoticon_Stack = new List<AbnormalState>();
			abnOverhead_Stack.Clear();
			abnOverhead_Stack = new List<AbnormalState>();
			abnAura_Stack.Clear();
			abnAura_Stack = new List<AbnormalState>();
			abnOnground_Stack.Clear();
			abnOnground_Stack = new List<AbnormalState>();
			abnOnscreen_Stack.Clear();
			abnOnscreen_Stack = new List<AbnormalState>();
		}
		public void clearAbnormal(AbnormalState.states clearState)
		{
			// Level and end time play no part here; the instance only supplies the state and its
			// effectStyle.
			AbnormalState abnState = new AbnormalState(clearState, 0, 0f, false, false);
			switch (abnState.effectStyle)
			{
				case AbnormalState.effectStyles.Emoticon:
					clearAbnormal_Apply(abnState, ref abnEmoticon_Stack, ref abnEmoticon_Obj, headNode);
					break;
				case AbnormalState.effectStyles.Overhead:
					clearAbnormal_Apply(abnState, ref abnOverhead_Stack, ref abnOverhead_Obj, headNode);
					break;
				case AbnormalState.effectStyles.Aura:
					clearAbnormal_Apply(abnState, ref abnAura_Stack, ref abnAura_Obj, centerNode);
					break;
				case AbnormalState.effectStyles.Onground:
					clearAbnormal_Apply(abnState, ref abnOnground_Stack, ref abnOnground_Obj, rootNode);
					break;
				case AbnormalState.effectStyles.Onscreen:
					clearAbnormal_Apply(abnState, ref abnOnscreen_Stack, ref abnOnscreen_Obj, rootNode);
					break;
			}
		}
		private void clearAbnormal_Apply(AbnormalState clearAbnormalState, ref List<AbnormalState> refAbnX_Stack, ref Transform refAbnX_Obj, Transform parentNode)
		{
			// Clearing the front state removes it and promotes the first remaining entry whose end
			// time is after Time.time or equals -100f, then reloads that entry's effect. For
			// example, with stack [A ends 5, B ends 20] at Time.time 10, clearing A promotes B and
			// loads B's effect. If no entry qualifies, the live effect is cleared but expired
			// entries stay in the list. Clearing a state that is not in front only removes it,
			// with no visual change.
			if (refAbnX_Stack.Count > 0)
			{
				if (clearAbnormalState.state == refAbnX_Stack[0].state)
				{
					findState = clearAbnormalState.state;
					refAbnX_Stack.RemoveAll(chkExistAbnormal);
					if (refAbnX_Stack.Count > 0)
					{
						int refIndex = -1;
						for (int i = 0; i < refAbnX_Stack.Count; i++)
						{
							if (refAbnX_Stack[i].endTimeStamp > Time.time)
							{
								refIndex = i;
								break;
							}
							else if (refAbnX_Stack[i].endTimeStamp == -100f) // 무한 이펙트 예외
							{
								refIndex = i;
								break;
							}
						}
						if (refIndex > -1)
						{
							AbnormalState swapAbnormalState = refAbnX_Stack[refIndex];
							refAbnX_Stack.RemoveAt(refIndex);
							refAbnX_Stack.Insert(0, swapAbnormalState);
							if (refAbnX_Obj != null)
							{
								refAbnX_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
								refAbnX_Obj = null;
							}
							refAbnX_Obj = loadAuraEfx(parentNode, refAbnX_Stack[0].effect);
						}
						else
						{
							if (refAbnX_Obj != null)
							{
								refAbnX_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
								refAbnX_Obj = null;
							}
						}
					}
					else
					{
						if (refAbnX_Obj != null)
						{
							refAbnX_Obj.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
							refAbnX_Obj = null;
						}
					}
				}
				else
				{
					findState = clearAbnormalState.state;
					refAbnX_Stack.RemoveAll(chkExistAbnormal);
				}
			}
		}
		/// <summary>
		/// RemoveAll predicate comparing against the findState field, so each caller sets findState
		/// just before calling RemoveAll.
		/// </summary>
		private bool chkExistAbnormal(AbnormalState abnState)
		{
			return (abnState.state == findState);
		}
		private static Transform loadAuraEfx(Transform root, string efxPath)
		{
			// Spawns the effect at the world origin under ClientManager.EffectRoot rather than
			// under root, so the anchor reaches the effect only through the Apply message. A path
			// that loads nothing makes Instantiate throw.
			GameObject auraNode = Object.Instantiate(Resources.Load(efxPath), Vector3.zero, Quaternion.identity) as GameObject;
			auraNode.transform.parent = ClientManager.EffectRoot;
			auraNode.transform.SendMessage("Apply", root, SendMessageOptions.DontRequireReceiver);
			return auraNode.transform;
		}
	}
}
