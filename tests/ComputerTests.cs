using almost;
using UnityEngine;
using Xunit;

// Job 34's login rule, through the PasswordChecker that LoginScreen asks.
public class ComputerTests
{
    [Fact]
    public void Job34_LoginRule_AcceptsStoredPasswordOnly()
    {
        var checker = new GameObject("PC").AddComponent<PasswordChecker>();
        checker.pass = "420";
        Assert.True(checker.UsePass("420"));
        Assert.False(checker.UsePass("421"));
        Assert.False(checker.UsePass(""));
        checker.pass = "";
        Assert.True(checker.UsePass("anything"));
    }
}
