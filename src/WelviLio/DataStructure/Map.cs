/*
 * Keeps a one-to-one map that can be searched from either side. Two dictionaries, key to value and
 * value to key, are updated together, so values must be as unique as keys.
 */
using System.Collections.Generic;

namespace WelviLio.DataStructure
{
  public class Map<TKey, TValue>
  {
	  //store dictionaries
	  Dictionary<TKey, TValue> dict;
	  /// <summary>
	  /// Reverse index, used by GetKey and RemoveOnValue.
	  /// </summary>
	  Dictionary<TValue, TKey> anotherDict;

	  public Map()
	  {
              dict = new Dictionary<TKey, TValue>();
              anotherDict = new Dictionary<TValue, TKey>();
	  }

	  public Map(Dictionary<TKey, TValue> originDict)
	  {	
              // Capacity is preset to the source's entry count.
              dict = new Dictionary<TKey, TValue>(originDict.Keys.Count);
        	anotherDict = new Dictionary<TValue, TKey>(originDict.Keys.Count);

        	foreach (TKey key in originDict.Keys)
        	{
        		dict.Add(key, originDict[key]);
        		anotherDict.Add(originDict[key], key);
        	}
	  }

	  //add
	  public void Add(TKey key, TValue value)
	  {
		  dict.Add(key, value);
		  anotherDict.Add(value, key);
	  }

	  //remove
	  public void RemoveOnKey(TKey key)
	  {
		  // Looking up the value first means a missing key throws before either dictionary
		  // changes.
		  TValue value = dict[key];
		  anotherDict.Remove(value);
		  dict.Remove(key);
	  }

	  public void RemoveOnValue(TValue value)
	  {
		  TKey key = anotherDict[value];
		  dict.Remove(key);
		  anotherDict.Remove(value);
	  }

	  //get
	  public TValue GetValue(TKey key)
	  {
		  return dict[key];
	  }

	  public TKey GetKey(TValue value)
	  {
		  return anotherDict[value];
	  }
  }
}
