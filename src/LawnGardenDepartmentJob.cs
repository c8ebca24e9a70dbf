/*
 * Lawn and garden department job that adds watering and weekly plant deliveries to the base daily
 * tasks, and blocks curveballs around a pending delivery.
 */
using UnityEngine;
using ObleDor.Data;

public class LawnGardenDepartmentJob : DepartmentJob
{
    public override Department Department { get { return global::Department.LawnGarden; } }

    public override GameScene GameScene { get { return global::GameScene.LawnGarden; } }

    public override void Init()
    {
        base.Init();
        doesWatering = true;
    }

    public override void StartWeek()
    {
        base.StartWeek();

        PickPlantDeliveryDays();
    }

    /// <summary>
    /// After the base tasks run, watering progress gets one step per entry in the day's weather
    /// timeData. On a delivery day, every water area's stocks are refilled from the game
    /// properties.
    /// </summary>
    public override void StartDay()
    {
        base.StartDay();

        gameProfile.wateringProgress.Reset(gameProfile.weatherData.timeData.Length);

        if (gameProfile.IsPlantDeliveryDay)
        {
            WaterAreaData[] waterAreas = storeDepartmentData.waterAreas;
            foreach (WaterAreaData waterArea in waterAreas)
            {
                waterArea.stocks = gameProperties.GetStockPlantsStocks();
            }
        }
    }

    /// <summary>
    /// Picks one day per delivery slot from that slot's candidate days. A single candidate is used
    /// as is. In the first week (TotalDays 1), day 1 is drawn again whenever the slot has several
    /// candidates.
    /// </summary>
    private void PickPlantDeliveryDays()
    {
        int daysCount = gameProperties.plantDeliveryDays.Length;
        gameProfile.plantDeliveryDays = new int[daysCount];

        bool firstWeek = 1 == gameProfile.TotalDays;
        for (int i = 0; i < daysCount; i++)
        {
            int[] possibleDays = gameProperties.plantDeliveryDays[i];
            int day = 0;

            if (possibleDays.Length == 1)
            {
                day = possibleDays[0];
            }
            else
            {
                if (firstWeek)
                {
                    do
                    {
                        day = possibleDays[Random.Range(0, possibleDays.Length)];
                    }
                    while (day == 1);
                }
                else
                {
                    day = possibleDays[Random.Range(0, possibleDays.Length)];
                }
            }

            gameProfile.plantDeliveryDays[i] = day;
        }
    }

    /// <summary>
    /// Blocks curveballs while a delivery day's delivery is unfinished and the clock runs from 15
    /// before plantDeliveryTime through PlantsDeliveryFinishTime, both ends included. For example,
    /// a delivery time of 600 starts the window at 585.
    /// </summary>
    public override bool BlockCurveballs()
    {
        if (!gameProfile.plantDeliveryFinished && gameProfile.IsPlantDeliveryDay)
        {
            int time = GameTime.Time;
            int minTime = gameProperties.plantDeliveryTime - 15;
            int maxTime = gameProperties.PlantsDeliveryFinishTime;
            if (time >= minTime && time <= maxTime)
            {
                return true;
            }
        }

        return false;
    }
}
