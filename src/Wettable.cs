/*
 * Tracks which MakeWet volumes an object is in and merges their flags into kindsOfWet, calling
 * onChange whenever the merge is recomputed. AddVolume queues entries and enables the component;
 * the next Update moves them in and disables it again. Removals apply at once. A static event lets
 * volumes that become inactive be pruned from every Wettable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Wettable : MonoBehaviour {
	public delegate void Change(Wettable wettable);

	[Serializable]
	public struct KindsOfWet {
		public bool wet;

		public bool causeDrips;
		public bool causeSplashes;
		public bool hurtElectronics;
		public bool distressHumans;
		public bool distressHumansFullBody;
		
		public bool isCanal;

		public void Clear() {
			wet = false;
			causeDrips = false;
			causeSplashes = false;
			hurtElectronics = false;
			distressHumans = false;
			distressHumansFullBody = false;
			isCanal = false;
		}

		/// <summary>
		/// Flags only turn on here, so Clear must run first, as Processchanges does, for a removed
		/// volume's flags to go away.
		/// </summary>
		public void Add(MakeWet makeWet) {
			wet = true;
			if (makeWet.causeDrips) causeDrips = true;
			if (makeWet.causeSplashes) causeSplashes = true;
			if (makeWet.hurtElectronics) hurtElectronics = true;
			if (makeWet.distressHumans) distressHumans = true;
			if (makeWet.distressHumansFullBody) distressHumansFullBody = true;
			if (makeWet.isCanal) isCanal = true;
		}
		
		/// <summary>
		/// True when any compared flag is set on both; wet and distressHumansFullBody are not
		/// compared, so full-body distress on both alone gives false.
		/// </summary>
		public bool HasAnyPositiveMatchesWith(KindsOfWet conditions) {
			if (causeDrips && conditions.causeDrips) return true;
			if (distressHumans && conditions.distressHumans) return true;
			if (causeSplashes && conditions.causeSplashes) return true;
			if (hurtElectronics && conditions.hurtElectronics) return true;
			if (isCanal && conditions.isCanal) return true;
			return false;
		}
	}
	public List<MakeWet> makeWets;
	public List<MakeWet> toBeAdded;
	public KindsOfWet kindsOfWet;
	bool hasChanged;
	public static Action OnMakeWetBecomeInactive;

	public Change onChange;

	void Awake() {
		makeWets = new List<MakeWet>();
		toBeAdded = new List<MakeWet>();
		kindsOfWet = new KindsOfWet();
		// Subscribes to the shared static event; OnDestroy unsubscribes again.
		OnMakeWetBecomeInactive += RemoveInactives;
	}

	public void AddVolume(MakeWet makeWet, GameObject go) {
		toBeAdded.Add(makeWet);
		enabled = true;
	}

	/// <summary>
	/// Removing from both lists means a volume that enters and leaves within one frame is never
	/// merged in.
	/// </summary>
	public void RemoveVolume(MakeWet makeWet, GameObject go) {
		makeWets.Remove(makeWet);
		toBeAdded.Remove(makeWet);
		hasChanged = true;
		Processchanges();
	}

	void RemoveInactives() {
		// Runs backwards so removals do not shift entries that are still to be checked.
		for (int i = makeWets.Count - 1; i >= 0; i--) {
			if (!makeWets[i].isActiveAndEnabled) {
				makeWets.Remove(makeWets[i]);
				hasChanged = true;
			}
		}
		Processchanges();
	}

	void Processchanges() {
		if (hasChanged) {
			// Rebuilds from scratch, because several volumes may set the same flag and it must
			// stay on while any of them remains.
			kindsOfWet.Clear();
			foreach (var wet in makeWets) {
				kindsOfWet.Add(wet);
			}
			if (onChange != null) {
				onChange(this);
			}
			hasChanged = false;
		}
	}

	public void Update() {
		if (toBeAdded.Count > 0) {
			foreach (var mw in toBeAdded) {
				makeWets.Add(mw);
				hasChanged = true;
			}
			toBeAdded.Clear();
			Processchanges();
		}
		// Update runs only while enabled and turns itself off after one pass, so only AddVolume
		// wakes it again.
		enabled = false;
	}

	void OnDestroy() {
		OnMakeWetBecomeInactive -= RemoveInactives;
	}
}
