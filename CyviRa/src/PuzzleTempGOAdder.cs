/*
 * Offers two inspector context-menu commands and holds a Completion_Pc reference set in the
 * inspector.
 */
using UnityEngine;

public class PuzzleTempGOAdder : MonoBehaviour {
	public Completion_Pc completion;
	[ContextMenu("Add_RootGOs")]
	public void AddRootGOs() {
	}

	[ContextMenu("FindSolved")]
	public void FindSolvedActions() {
	}
}
