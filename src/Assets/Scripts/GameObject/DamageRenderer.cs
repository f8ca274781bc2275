using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A damage number (GUI/Efx/Prefabs/objGUIEfx_Damage). ClientManager keeps a pool of them:
/// dmgShow takes one and calls Show, which places the number at the hit and floats it up;
/// when done it hides itself and goes back to the pool through ClientManager.dmgPoolReturn.
/// </summary>
public class DamageRenderer : MonoBehaviour
{
	public Text damageText;

	// Colors of the number, by ClientManager.damagePointTypes (as Effect's damage point colors)
	private static readonly Color[]
		damageTypeColors = new Color[6]
		{
			new Color(1.0f, 0.1f, 0.0f, 1.0f),		// playerDamage
			new Color(1.0f, 0.1f, 0.0f, 1.0f),		// playerCriticalDamage
			Color.white,							// monsterDamage
			new Color(1.0f, 0.94f, 0.82f, 1.0f),	// monsterCriticalDamage
			new Color(0.5f, 1.0f, 0.0f, 1.0f),		// Heal
			new Color(0.3f, 0.5f, 1.0f, 1.0f),		// Block
		};

	private const float showSpeed = 1.25f;			// The number shows for 0.8 seconds
	private const float fadeOutPart = 0.3f;			// and fades out over the last 30% of it
	private const float floatHeight = 0.6f;
	private const float floatSide = 0.3f;			// Drift along the hit direction
	private const float criticalScale = 1.4f;

	private Vector2 showFade = Vector2.zero;
	private Vector3 startPosition;
	private Vector3 floatOffset;
	private Vector3 baseScale = Vector3.one;
	private Color textColor = Color.white;

	void Awake()
	{
		if (damageText == null)
		{
			Text[] childTexts = GetComponentsInChildren<Text>(true);
			if (childTexts.Length > 0)
			{
				damageText = childTexts[0];
			}
		}
		baseScale = transform.localScale;

		// Wait in the pool until shown
		gameObject.SetActive(false);
	}

	public void Show(int dmgNumber, ClientManager.damagePointTypes dmgType, Vector3 worldPosition, Vector3 worldDirection)
	{
		bool critical = dmgType == ClientManager.damagePointTypes.playerCriticalDamage || dmgType == ClientManager.damagePointTypes.monsterCriticalDamage;

		textColor = damageTypeColors[(int)dmgType];
		if (damageText != null)
		{
			damageText.text = (dmgType == ClientManager.damagePointTypes.Block) ? "Block" : dmgNumber.ToString();
			damageText.color = textColor;
		}

		startPosition = worldPosition;
		floatOffset = VectorX.ClampYtoZero(worldDirection).normalized * floatSide + Vector3.up * floatHeight;
		transform.position = startPosition;
		transform.localScale = critical ? baseScale * criticalScale : baseScale;

		showFade = new Vector2(0f, 1f);
		gameObject.SetActive(true);
	}

	void Update()
	{
		showFade = MathX.Fade01(showFade, showSpeed);

		transform.position = startPosition + floatOffset * Mathf.Sin(showFade.x * Mathf.PI * 0.5f);

		if (damageText != null)
		{
			Color fadeColor = textColor;
			fadeColor.a = textColor.a * Mathf.Clamp01((1f - showFade.x) / fadeOutPart);
			damageText.color = fadeColor;
		}

		if (showFade.x >= showFade.y)
		{
			gameObject.SetActive(false);
			ClientManager.dmgPoolReturn(this);
		}
	}
}
