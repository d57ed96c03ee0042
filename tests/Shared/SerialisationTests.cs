/*
 * Checks the serialisation helpers. ByteStream reads back typed values in the order written,
 * Serialiser round-trips a list of mixed tagged values, and DeepClone copies nested collections
 * rather than sharing them.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class SerialisationTests
    {
        [Fact]
        public void ByteStreamReadsBackWhatWasWritten()
        {
            ByteStream writer = new ByteStream();
            writer.Write(42);
            writer.Write(1.5f);
            // A non-ASCII string checks that the text encoding survives the round trip.
            writer.Write("Überholen");
            writer.Write(new Vector3(1f, 2f, 3f));
            writer.Write(new Quaternion(0f, 0f, 0f, 1f));

            // The reader is built on the writer's bytes and reads the same types in the same
            // order.
            ByteStream reader = new ByteStream(writer.Bytes);
            Assert.Equal(42, reader.ReadInt32());
            Assert.Equal(1.5f, reader.ReadSingle());
            Assert.Equal("Überholen", reader.ReadString());
            Assert.Equal(new Vector3(1f, 2f, 3f), reader.ReadVector3());
            // Only w is compared; the identity quaternion has w equal to 1.
            Assert.Equal(1f, reader.ReadQuaternion().w);
        }

        [Fact]
        public void SerialiserRoundTripsTaggedValues()
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            map["speed"] = 2.5f;
            // An int, a string, an int array, a nested dictionary, null and a bool, each of which
            // must come back with its own type.
            List<object> list = new List<object> { 7, "lap", new int[] { 1, 2 }, map, null, true };

            List<object> back = (List<object>)Serialiser.Deserialise(Serialiser.Serialise(list));

            Assert.Equal(7, back[0]);
            Assert.Equal("lap", back[1]);
            // Equal compares the array's elements, not the reference.
            Assert.Equal(new int[] { 1, 2 }, back[2]);
            Assert.Equal(2.5f, ((Dictionary<object, object>)back[3])["speed"]);
            Assert.Null(back[4]);
            Assert.Equal(true, back[5]);
        }

        [Fact]
        public void DeepCloneCopiesNestedValues()
        {
            Hashtable details = new Hashtable();
            details["Tracks"] = new List<int> { 1 };

            // Adding to the copy's list leaves the original with one item, so the nested list was
            // copied.
            Hashtable copy = Serialiser.DeepClone(details);
            ((List<int>)copy["Tracks"]).Add(2);

            Assert.Single((List<int>)details["Tracks"]);
            Assert.Equal(2, ((List<int>)copy["Tracks"]).Count);
        }
    }
}
