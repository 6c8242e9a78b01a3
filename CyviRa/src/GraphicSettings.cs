/*
 * Holds graphics settings for one asset: wall-break shake values, material pairs, per-type
 * material swap lists and a visual effects switch. The static helpers CheckVisuals and
 * FindMaterial read through the shared Instance, so callers need no reference to the asset.
 * FindMaterial picks a MaterialSystem by its materialPairType tag.
 */
using System;
using CyviRa.Settings;
using UnityEngine;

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

	public static bool CheckVisuals()
	{
		return Instance._visualEffects;
	}

	/// <summary>
	/// Null when no material system is set for the type (None has none).
	/// </summary>
	public static GraphicSettings.MaterialSystem FindMaterial(GraphicSettings.materialPairType type)
	{
		// Array.Find returns the first match, so when two systems share a type only the earlier
		// one in the inspector list is used. A null array throws ArgumentNullException.
		return Array.Find(Instance._materialSystems, system => system.Type == type);
	}

	[SerializeField]
	private float _wallBreakShakeIntensity;

	[SerializeField]
	private float _wallBreakShakeDecay;

	[SerializeField]
	[Tooltip("materialPairType:\nNone = 0,\nWall = 1,\nFloor = 2")]
	private GraphicSettings.MaterialPair[] _materialPairs;

	[SerializeField]
	[Tooltip("Level material swaps: for each type, the current material and the noise material that replaces it")]
	private GraphicSettings.MaterialSystem[] _materialSystems;

	[SerializeField]
	[Tooltip("Visual effects such as flickering lights")]
	private bool _visualEffects = true;

	/// <summary>
	/// Unity stores enum fields as integers, so reordering these members changes what saved assets
	/// resolve to.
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

	[Serializable]
	public class MaterialSystem
	{
		public GraphicSettings.materialPairType Type
		{
			get
			{
				return _type;
			}
		}

		public Material[] MaterialPairs
		{
			get
			{
				return _materialPairs;
			}
		}

		public int CurrentIndex
		{
			get
			{
				return _currentIndex;
			}
		}

		public Material[] NoiseMaterialPairs
		{
			get
			{
				return _noiseMaterialPairs;
			}
		}

		public int NoiseCurrentIndex
		{
			get
			{
				return _noiseCurrentIndex;
			}
		}

		[SerializeField]
		private GraphicSettings.materialPairType _type;

		[SerializeField]
		private Material[] _materialPairs;

		/// <summary>
		/// This is a plain serialized int; nothing here checks it against either array's length.
		/// </summary>
		[SerializeField]
		private int _currentIndex;

		[SerializeField]
		private Material[] _noiseMaterialPairs;

		[SerializeField]
		private int _noiseCurrentIndex;
	}
}
