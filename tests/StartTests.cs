using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartBuildsTheScreenAndShowsTheFirstLine()
	{
		Play.Start();
		MSScript_Com script = Play.Script;
		Assert.Equal("おはようございます。", Play.Text);
		Assert.Equal(2, script.ScriptList.Count);
		Assert.Equal(CScript.ScriptPM.Over, script.ScriptList[0].ScriptPlayMode);
		Assert.True(script.FindGameObjectList.ContainsKey("TextWindowGrf"));
		Assert.NotNull(script.H_Data.FindHensuu("Count"));
		Assert.NotNull(GameObject.Find("Live2DView").GetComponent<Live2DDraw>().live2DModel);
	}
}
