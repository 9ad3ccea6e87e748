using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void LanguageChoiceSwitchesSavesAndLoadsTheMenu()
	{
		Load(0);
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		Engine.Frame();
		Assert.Contains(GUI.drawn, d => d.kind == "Button" && d.text == "Languages/Assets/Spanish/Flag");
		GameObject loading = Find<LangGIU>("LangGIU").loadingScreen;
		Gui("Languages/Assets/Spanish/Flag");
		Assert.Equal("Spanish", PlayerPrefs.GetString("LANGUAGE_SELECTED"));
		Assert.True(loading.activeSelf);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("Cargando...", Language.Get("LOADING"));
		Assert.True(Language.Selected);
	}
}
