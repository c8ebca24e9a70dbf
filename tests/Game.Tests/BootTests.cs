using ObleDor.Data;
using UnityEngine.SceneManagement;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsConfigurationAndMakesANewGroceryProfile()
    {
        Boot();
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameProperties.Instance);
        Assert.NotNull(Game.ProductList);
        Assert.NotNull(Game.AssociateList);
        Assert.NotNull(StoreData.Instance);
        Assert.Equal(Department.GroceryDryGoods, Profile.managingDepartment);
        Assert.Equal(1, Profile.day);
        Assert.Equal(BaseMainMenuUI.MainMenuState, Find<MainMenuUI>().StateController.CurrentStateName);
    }
}
