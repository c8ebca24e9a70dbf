using Newtonsoft.Json;
using System;

[Serializable]
public class WaterAreaData
{
	public string id;
	public int visits;
	public int stocks;  // Did can gathering and stocking, how many times did the player stock an aisle (meaning there wasn't a customer there)

	/// <summary>
	/// Left out of the JSON, so it must be subscribed again after loading.
	/// </summary>
	[JsonIgnore]
	public Action onChangeHydration;  // When you change the hydration, we want to notify the watering things that need to know

	public WaterAreaData() { }

	public WaterAreaData(string id)
	{
		this.id = id;
		this.visits = 0;
	}

    public WaterAreaData(WaterArea waterArea)
    {
        id = waterArea.Id;
    }

    /// <summary>
    /// Copies only the counts; id and the subscribers stay as they are.
    /// </summary>
    public void Copy(WaterAreaData other)
	{
		visits = other.visits;
		stocks = other.stocks;
	}
}
