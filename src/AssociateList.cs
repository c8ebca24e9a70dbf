/*
 * Lazily loads a table of associates per department from the "associates" text asset in Resources
 * with Json.NET and offers lookups by department and by name. The first Instance access loads it;
 * later ones reuse it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AssociateList
{
	public const string Path = "associates";

	private static AssociateList instance;

	public static AssociateList Instance
	{
		get
		{
			if (null == instance)
				instance = Load();

			return instance;
		}
	}

	public static AssociateList Load()
	{
		// Resources.Load returns null for a missing asset, so this line then throws.
		string file = Resources.Load<TextAsset>(Path).text;
		return JsonConvert.DeserializeObject<AssociateList>(file);
	}

	public Dictionary<Department, AssociateData[]> associatesByDepartment;

	public string ToJson() { return JsonConvert.SerializeObject(this); }

	public bool GetAssociates(Department department, out AssociateData[] retAssociates)
	{
		return associatesByDepartment.TryGetValue(department, out retAssociates);
	}

	public bool GetAssociateByName(Department department, string name, out AssociateData associate)
	{
		if (associatesByDepartment.ContainsKey(department))
		{
			AssociateData[] associates = associatesByDepartment[department];
			foreach (AssociateData associateData in associates)
			{
				// Names match case-sensitively, and the first match in the department wins.
				if (associateData.name == name)
				{
					associate = associateData;
					return true;
				}
			}
		}

		associate = null;
		return false;
	}

}
