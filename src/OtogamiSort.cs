/*
 * Reorders a parent's child objects in the UI to follow the sort picked in a dropdown. setParent
 * supplies the parent, the dropdown and monster info keyed by ID. Either it or the serialized
 * fields must be set before sorting. SortOtogami turns the dropdown index into an ordered list of
 * keys through SortDictionary. DoSortObject then moves each child whose name matches a key to that
 * key's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OtogamiSort : MonoBehaviour{
  [SerializeField]
  private GameObject parent;
  [SerializeField]
  private Dropdown m_dropdown;
  public Dictionary<string, API_MyList_info> info_dict;

  public void setParent(GameObject parent_object, Dropdown dropdown, Dictionary<string, API_MyList_info> info)
  {
    parent = parent_object;
    m_dropdown = dropdown;
    info_dict = info;
  }

  public void DoSortObject()
  {
    List<string> sortList = this.SortOtogami();

    //子オブジェクトを名前で検索可能になるようにパースする
    Dictionary<string, Transform> objects = new Dictionary<string, Transform>();
    // Iterating the Transform found here walks its direct children; child names must be unique,
    // since Dictionary.Add throws on a duplicate.
    foreach (Transform child in parent.GetComponentInChildren<Transform>())
    {
      objects.Add(child.name, child);
    }

    //子オブジェクト間でSortiblingIndexを比較・入れ替え
    for (int i = 0; i < sortList.Count; i++)
    {
      // Setting indexes in list order puts key i at position i; a key with no child of that name
      // throws KeyNotFoundException.
      objects[sortList[i]].SetSiblingIndex(i);
    }
  }

  public List<string> SortOtogami()
  {
    // Index 0 sorts by the registration date string, 1 to 5 by fields parsed with int.Parse, which
    // throws on non-numeric text; any other value returns null.
    int value = m_dropdown.value;
    Dictionary<string, string> DictStr = new Dictionary<string, string>();
    Dictionary<string, int> DictInt = new Dictionary<string, int>();
    switch (value)
    {
      case 0://新着(日付)順
        foreach (string key in info_dict.Keys)
        {
          DictStr.Add(key, info_dict[key].regdate);
        }
        return SortDictionary.SortDictStr(DictStr);//データをLIST型で返す
      case 1://Level順
        foreach (string key in info_dict.Keys)
        {
          DictInt.Add(key, int.Parse(info_dict[key].level));
        }
        return SortDictionary.SortDictInt(DictInt);
      case 2://攻撃力順
        foreach (string key in info_dict.Keys)
        {
          DictInt.Add(key, int.Parse(info_dict[key].attack));
        }
        return SortDictionary.SortDictInt(DictInt);
      case 3://防御力順
        foreach (string key in info_dict.Keys)
        {
          DictInt.Add(key, int.Parse(info_dict[key].defense));
        }
        return SortDictionary.SortDictInt(DictInt);
      case 4://HP順
        foreach (string key in info_dict.Keys)
        {
          DictInt.Add(key, int.Parse(info_dict[key].hp));
        }
        return SortDictionary.SortDictInt(DictInt);
      case 5://図鑑No順
        foreach (string key in info_dict.Keys)
        {
          DictInt.Add(key, int.Parse(info_dict[key].monster_number));
        }
        return SortDictionary.SortDictInt(DictInt);

      default: return null;
    }
  }
}
