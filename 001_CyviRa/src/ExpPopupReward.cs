using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExpPopupReward : MonoBehaviour
{
	[SerializeField]
	private Image _icon;

	[SerializeField]
	private TextMeshProUGUI _amount;

	/// <summary>
	/// These values are not serialized and are held per instance only.
	/// </summary>
	private bool _special;

	private int _id;

	private int _currentAmount;
}
