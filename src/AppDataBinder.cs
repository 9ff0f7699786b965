/*
 * Restricts binary deserialization to AppData: BindToType returns that type only for its exact
 * full name and throws SerializationException for any other type name.
 */
using System;
using System.Runtime.Serialization;

sealed class AppDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(AppData).FullName)
        {
            return typeof(AppData);
        }

        throw new SerializationException("Unexpected type in player data: " + typeName);
    }
}
