using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Jobs
{
    [Fact]
    public void Job23_PlayerDataRefusesAnyOtherType()
    {
        var file = new MemoryStream();
        new BinaryFormatter().Serialize(file, new ArrayList());
        file.Position = 0;
        var bf = new BinaryFormatter { Binder = (SerializationBinder)Activator.CreateInstance(typeof(AppData).Assembly.GetType("AppDataBinder")) };
        Assert.Throws<SerializationException>(() => bf.Deserialize(file));
    }
}
