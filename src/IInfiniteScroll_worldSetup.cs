/*
 * Callbacks run once items are set up and each time one item GameObject is updated.
 */
using UnityEngine;

public interface IInfiniteScroll_worldSetup {
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}
