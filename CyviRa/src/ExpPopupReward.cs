/*
 * One reward row in the experience popup: Setup binds the row to a reward's special flag and id
 * and resets its count to zero, and AddAmount adds to that count and redraws it.
 */
using CyviRa.ExperienceSystem;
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

	/// <summary>
	/// Both fields must agree, because the icon for an id is taken from either the special or the
	/// normal reward list.
	/// </summary>
	public bool Matches(RewardInfo reward)
	{
		return reward.special == _special && reward.id == _id;
	}

	public void Setup(RewardInfo reward, Sprite icon)
	{
		_special = reward.special;
		_id = reward.id;
		_icon.sprite = icon;
		_currentAmount = 0;
		_amount.text = _currentAmount.ToString();
	}

	public void AddAmount(int amount)
	{
		_currentAmount += amount;
		_amount.text = _currentAmount.ToString();
	}
}
