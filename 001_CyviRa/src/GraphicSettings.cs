using System;
using CyviRa.Settings;
using UnityEngine;

/// <summary>
/// Designer-edited visual values for material sets and the camera shake when a wall breaks.
/// </summary>
[EasySettings(true)]
public class GraphicSettings : EasySettingsProvider<GraphicSettings>
{
	public GraphicSettings.MaterialPair[] MaterialPairs
	{
		get
		{
			return _materialPairs;
		}
	}

	public float WallBreakShakeIntensity
	{
		get
		{
			return _wallBreakShakeIntensity;
		}
	}

	public float WallBreakShakeDecay
	{
		get
		{
			return _wallBreakShakeDecay;
		}
	}

	public override void RuntimeInit()
	{
	}

	[SerializeField]
	private float _wallBreakShakeIntensity;

	[SerializeField]
	private float _wallBreakShakeDecay;

	/// <summary>
	/// Keep this tooltip in step with materialPairType below.
	/// </summary>
	[SerializeField]
	[Tooltip("materialPairType:\nNone = 0,\nWall = 1,\nFloor = 2")]
	private GraphicSettings.MaterialPair[] _materialPairs;

	/// <summary>
	/// Unity stores enum fields as their integer value, so reordering these members changes the
	/// meaning of values already saved and desyncs the tooltip above.
	/// </summary>
	public enum materialPairType
	{
		None,
		Wall,
		Floor
	}

	[Serializable]
	public class MaterialPair
	{
		public Material Walls
		{
			get
			{
				return _walls;
			}
		}

		public Material Floor
		{
			get
			{
				return _floor;
			}
		}

		[SerializeField]
		private Material _walls;

		[SerializeField]
		private Material _floor;
	}
}
