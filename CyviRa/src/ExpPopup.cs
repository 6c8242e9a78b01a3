using System.Collections;
using System.Collections.Generic;
using CyviRa.ExperienceSystem;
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

	/// <summary>
	/// Shows the experience earned, then moves the slider from the old to the new experience
	/// through each level-up, showing its reward.
	/// </summary>
	public void Setup(int oldExp, int newExp, params GameManager.LevelUpInfo[] levelUps)
	{
		_container.SetActive(true);
		_earnedExp.text = (newExp - oldExp).ToString();

		// Past the last level reached, the slider goes on toward the next one up to the experience reached.
		GameManager.LevelUpInfo last = levelUps[levelUps.Length - 1];
		if (last.leveledUp && newExp > last.nextLevelExp)
			levelUps = new List<GameManager.LevelUpInfo>(levelUps) { new GameManager.LevelUpInfo { previousLevelExp = last.nextLevelExp, newLevel = last.newLevel,
				nextLevelExp = ExperienceTable.GetProgression(ExperienceTable.progressionType.Player).progression[last.newLevel].experience } }.ToArray();

		StartCoroutine(SliderRoutine(oldExp, newExp, levelUps));
	}

	private IEnumerator SliderRoutine(int oldExp, int newExp, GameManager.LevelUpInfo[] levelUps)
	{
		// Unscaled, like the panel's own delay, so the slider moves while the game is stopped.
		yield return new WaitForSecondsRealtime(_sliderDelay);

		_onSliderStart.Invoke();

		float exp = oldExp;
		float speed = _sliderSpeed;

		for (int i = 0; i < levelUps.Length; i++)
		{
			GameManager.LevelUpInfo levelUp = levelUps[i];

			_levelText.text = (levelUp.leveledUp ? levelUp.newLevel - 1 : levelUp.newLevel).ToString();
			_previousLevelExp.text = levelUp.previousLevelExp.ToString();
			_nextLevelExp.text = levelUp.nextLevelExp.ToString();
			_expSlider.minValue = levelUp.previousLevelExp;
			_expSlider.maxValue = levelUp.nextLevelExp;

			// A level-up fills the slider to its threshold; the last level stops at the new experience.
			float target = levelUp.leveledUp ? levelUp.nextLevelExp : newExp;
			exp = Mathf.Max(exp, levelUp.previousLevelExp);
			_expSlider.value = exp;

			while (exp < target)
			{
				speed += _sliderAcceleration * Time.unscaledDeltaTime;
				exp = Mathf.MoveTowards(exp, target, speed * Time.unscaledDeltaTime);
				_expSlider.value = exp;

				yield return null;
			}

			if (levelUp.leveledUp)
			{
				_levelText.text = levelUp.newLevel.ToString();

				if (levelUp.reward != null)
					ShowReward(levelUp.reward);

				_onLevelUp.Invoke();
			}
		}

		_onSliderEnd.Invoke();
		_finalEvent.Invoke();
	}

	/// <summary>
	/// A reward already shown adds its amount to the same entry; a new one gets an entry made from
	/// the template.
	/// </summary>
	private void ShowReward(RewardInfo reward)
	{
		LevelRewardBase rewardSystem = GameplaySettings.Instance.ExpSystem.RewardSystem;
		Sprite icon = (reward.special ? rewardSystem.SpecialRewards : rewardSystem.NormalRewards)[reward.id].icon;

		_rewardIcon.sprite = icon;

		if (_itemRewards == null)
			_itemRewards = new List<ExpPopupReward>();

		ExpPopupReward item = _itemRewards.Find(r => r.Matches(reward));
		if (item == null)
		{
			item = Instantiate(_itemRewardTemplate, _itemRewardTemplate.transform.parent);
			item.gameObject.SetActive(true);
			item.Setup(reward, icon);
			_itemRewards.Add(item);
		}

		item.AddAmount(reward.amount);
	}
}
