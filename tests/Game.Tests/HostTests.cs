using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HostTests : TestEngine
    {
        [Fact]
        public void TypedCommandsLoadASceneSetFieldsCallMethodsWaitAndQuit()
        {
            Assert.True(Host.Commands.Run("scene Lobby"));
            Assert.Equal("Lobby", EngineLoop.activeScene);
            Host.Commands.Run("set Constants.currentPlane 3");
            Assert.Equal(3, Constants.currentPlane.Value);
            Host.Commands.Run("set MenuEventListener.isClick true");
            Assert.True(MenuEventListener.instance.isClick);
            Host.Commands.Run("Constants.SetGold 250");
            Assert.Equal(250, Constants.GetGold());
            float before = Time.time;
            Host.Commands.Run("wait 2");
            Assert.InRange(Time.time - before, 1.99f, 2.03f);
            Assert.True(Host.Commands.Run("No.Such 1"));
            Assert.False(Host.Commands.Run("quit"));
        }
    }
}
