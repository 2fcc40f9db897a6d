using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static void Load(int moneys)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Moneys", moneys);
        Scene.Load();
        Engine.Frame();
    }

    [Fact]
    public void MenuShowsSavedCoinsAndLevel()
    {
        Load(42);
        var menu = MenuController.Instance;
        Assert.True(menu.w_Menu.activeSelf);
        Assert.Equal("42", menu.menu_moneys.text);
        Assert.Equal("Level 1", menu.menu_level.text);
        Assert.Equal("Level 1", menu.menu_level.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
    }
}
