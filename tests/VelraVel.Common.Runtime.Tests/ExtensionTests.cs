using System;
using System.ComponentModel;
using System.Linq;
using VelraVel.Common.Runtime.ExtensionMethods;
using Xunit;

namespace VelraVel.Common.Runtime.Tests
{
    public class ExtensionTests : World
    {
        [Flags]
        private enum Parts
        {
            None = 0,
            [Description("Left part")] A = 1,
            B = 2,
            AB = 3,
            C = 4
        }

        [Fact]
        public void J1_EnumDescriptions()
        {
            Assert.Equal("Left part", Parts.A.GetDescription());
            Assert.Equal("B", Parts.B.GetDescription());
            Assert.Equal(Parts.A, EnumExtension.GetValueFromDescription<Parts>("Left part"));
            Assert.Equal(Parts.C, EnumExtension.GetValueFromDescription<Parts>("C"));
            Assert.Throws<ArgumentException>(() => EnumExtension.GetValueFromDescription<Parts>("Right part"));
            Assert.Throws<InvalidOperationException>(() => EnumExtension.GetValueFromDescription<int>("1"));
        }
    }
}
