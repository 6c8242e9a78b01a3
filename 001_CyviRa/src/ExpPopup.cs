using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExpPopup : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so this list is never saved with the object and starts empty or null on each
	/// load.
	/// </summary>
	private List<ExpPopupReward> _itemRewards;

	[SerializeField]
	private GameObject _container;

	[SerializeField]
	private TextMeshProUGUI _previousLevelExp;

	[SerializeField]
	private TextMeshProUGUI _nextLevelExp;

	[SerializeField]
	private TextMeshProUGUI _earnedExp;

	[SerializeField]
	private Slider _expSlider;

	[SerializeField]
	private float _sliderDelay;

	[SerializeField]
	private float _sliderSpeed;

	[SerializeField]
	private float _sliderAcceleration;

	[SerializeField]
	private Image _rewardIcon;

	[SerializeField]
	private TextMeshProUGUI _levelText;

	/// <summary>
	/// Serialized, unlike the list above, so it is assigned in the Inspector.
	/// </summary>
	[SerializeField]
	private ExpPopupReward _itemRewardTemplate;

	/// <summary>
	/// The events below are wired up in the Inspector rather than in code.
	/// </summary>
	[SerializeField]
	private UnityEvent _onSliderStart;

	[SerializeField]
	private UnityEvent _onSliderEnd;

	[Tooltip("When it leves up, invoke this event")]
	[SerializeField]
	private UnityEvent _onLevelUp;

	[Tooltip("At the end, invoke this event")]
	[SerializeField]
	private UnityEvent _finalEvent;

	[SerializeField]
	private UnityEvent _onDoubleRewards;
}
