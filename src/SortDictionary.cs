/*
 * Turns a dictionary into a list of its keys ordered by ascending value, for string values and for
 * int values alike.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SortDictionary : MonoBehaviour {
    
    // ディクショナリを値でソート
    static int CompareKeyValuePair(KeyValuePair<string, string> x, KeyValuePair<string, string> y) {
        // String values use the culture-aware CompareTo; a null value on the left side throws.
        return x.Value.CompareTo(y.Value);
    }
    // keyリストを取得
    public static List<string> SortDictStr(Dictionary<string, string> dict) {
        // Copies the pairs, so sorting leaves dict untouched. List.Sort is not stable, so keys
        // with equal values may come back in any order. For {"a":3,"b":1} the result is ["b","a"].
        List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>(dict);
        list.Sort(CompareKeyValuePair);
        List<string> sorted_keys = new List<string>();
        foreach (KeyValuePair<string, string> pair in list) {
            sorted_keys.Add (pair.Key);
        }
        return sorted_keys;
    }
    
    static int CompareValueint(KeyValuePair<string, int> x, KeyValuePair<string, int> y) {
        return x.Value.CompareTo(y.Value);
    }
    // keyリストを取得
    public static List<string> SortDictInt(Dictionary<string, int> dict) {
        List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>(dict);
        list.Sort(CompareValueint);
        List<string> sorted_keys = new List<string>();
        foreach (KeyValuePair<string, int> pair in list) {
            sorted_keys.Add (pair.Key);
        }
        return sorted_keys;
    }
}
