using Xunit;

public class BriraLioTests
{
    [Fact]
    public void Smoke()
    {
        Assert.Equal("@CMD:OK:\n", new BriraLio.ITBC_core().ParseControlCommand("@CMD:INPUTTEXT:x")[0]);
    }
}
