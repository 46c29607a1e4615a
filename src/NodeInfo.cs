/*
 * Loads data.csv from streaming assets into a static two-level dictionary and lets each serialized
 * NodeInfo resolve its category and subCategory to a definition string. Reading definition loads
 * the table on first use and caches the last resolved pair in mCat, mSub and mDefi. SetDefinition
 * runs only when the pair changes. If its lookup throws, RepairCategories picks replacement keys,
 * using intCat and intSub as indexes into the key lists.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

[Serializable]
public class NodeInfo
{	
	public static bool ready = false;
	public static Dictionary<string,Dictionary<string,string>> nodes;
	public static void PopulateDictionary()
	{
        string path = Path.Combine(Application.streamingAssetsPath, "data.csv");
        WWW reader = new WWW(path);
        float timeStart = Time.realtimeSinceStartup;
        // Waits synchronously for up to 5 seconds. On an error it logs and returns with ready
        // still false, so the next definition read tries again. On timeout it parses whatever text
        // has arrived.
        while (!reader.isDone)
        {
            if (reader.error != null)
            {
                Debug.LogError("wwwerror\n\n" + reader.error + "\n\n" + path);
                return;
            }
            if (Time.realtimeSinceStartup - timeStart > 5)
            {
                Debug.Log("timed out");
                break;
            }
        }

        StringReader sr = new StringReader(reader.text);
		
		string input = string.Empty;
		string key = string.Empty;
		nodes = new Dictionary<string, Dictionary<string,string>>();
		// Each line is category=key=text. A line starting with '=' adds to the previous category,
		// so "Bones=Skull=x" followed by "=Jaw=y" puts both keys under Bones. Only the third field
		// is kept, and the first of any duplicate keys wins.
		while( (input = sr.ReadLine()) != null)
		{
			string[] splitInput = input.Split('=');
			if(key == string.Empty && splitInput[0] == string.Empty) { continue; }
			
			if(splitInput[0] != string.Empty)
			{
				key = splitInput[0];
				if(!nodes.ContainsKey(key))
				{
					nodes.Add(key, new Dictionary<string, string>());
				}
			}
			
			if(splitInput.Length > 2 && splitInput[1] != string.Empty)
			{
				if(!nodes[key].ContainsKey(splitInput[1]))
				{
					nodes[key].Add(splitInput[1], splitInput[2]);
				}
			}
		}
		
		// Set after parsing, including after a timeout.
		ready = true;
	}

	public int intCat;
	public int intSub;
	public bool hasSkeleton;
	public string category = "none";
	public string subCategory = "none";
	private string mCat = string.Empty;
	private string mSub = string.Empty;
	private string mDefi = string.Empty;
	public string definition
	{
		get 
		{
			if(!ready)
			{
				PopulateDictionary();
			}
			
			if(category == mCat 
			   && subCategory == mSub)
			{
				return mDefi;
			}
			else
			{
				SetDefinition();
				return mDefi;
			}
		}
	}

	/// <summary>
	/// Index 0 of each key list is "none", so intCat 2 selects the second category key. An index
	/// past the end is clamped to the last key: with 3 keys, intCat 10 becomes 3.
	/// </summary>
	private void RepairCategories()
	{
		bool catComplete = false;
		bool subComplete = false;

		if(!nodes.ContainsKey(category))
		{
			if(intCat == 0)
			{
				Debug.LogWarning("cat set to int0");
				subCategory = mSub = mCat = category = "none";
				mDefi = string.Empty;
				return;
			}
			
			List<string> keys = new List<string>();
			foreach(string k in nodes.Keys)
			{
				keys.Add(k);
			}
			keys.Insert(0, "none");
			intCat = Mathf.Clamp(intCat, 0, keys.Count - 1);
			category = keys[intCat];

			if(!nodes.ContainsKey(category))
			{
				Debug.LogError("missing category: " + category);
				mDefi = string.Empty;
				return;
			}

			catComplete = true;
			Debug.LogWarning("category changed: '" + mCat + "' to '" + category + "'");
		}
		else
			catComplete = true;
		
		if(catComplete == false) { return; }
		
		if(!nodes[category].ContainsKey(subCategory))
		{
			if(intSub == 0)
			{
				Debug.LogWarning("subCat set to int0");
				subCategory = mSub = "none";
				mDefi = string.Empty;
			}
			
			List<string> keys = new List<string>();
			foreach(string k in nodes[category].Keys)
			{
				keys.Add(k);
			}
			keys.Insert(0, "none");
			intSub = Mathf.Clamp(intSub, 0, keys.Count - 1);
			subCategory = keys[intSub];

			if(!nodes[category].ContainsKey(subCategory))
			{
				Debug.LogError("Misisng subcategory: " + category + " > " + subCategory);
				mDefi = string.Empty;
				return;
			}

			subComplete = true;
			Debug.LogWarning("subcategory changed: '" + mCat + " > " + mSub + "' to '" + category + " > " + subCategory + "'");
		}
		else
		{
			subComplete = true;
		}
		
		// On success the cache is updated, so later definition reads return without another
		// lookup.
		if(catComplete && subComplete)
		{
			mCat = category;
			mSub = subCategory;
			Debug.LogWarning("Definiton repaired successfully for " + category + " > " + subCategory);
			mDefi = nodes[mCat][mSub];
		}
	}
	/// <summary>
	/// If either name is "none", the definition is empty. A missing key makes the dictionary
	/// indexer throw, and the catch hands off to RepairCategories.
	/// </summary>
	private void SetDefinition()
	{
		mCat = category;
		mSub = subCategory;
		if(mCat != "none" && mSub != "none")
		{
			try
			{
				mDefi = nodes[mCat][mSub];
			}
			catch(Exception e)
			{
				Debug.LogWarning("couldn't find old defintion.\n" + e.Message);
				RepairCategories();
			}
		}
		else
		{
			mDefi = string.Empty;
		}
	}
}
