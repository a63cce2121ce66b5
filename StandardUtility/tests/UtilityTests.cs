/*
 * Round-trips a small Sample object through the JSON and XML serializers, both in memory and
 * through files. It also checks the static messenger, the view model base and the software path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StandardUtility.MVVM;
using StandardUtility.Serializer;
using Xunit;

namespace StandardUtility.Tests
{
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class SampleViewModel : ViewModelBase
    {
    }

    public class UtilityTests
    {
        [Fact]
        public void JsonRoundTripsThroughStringAndFile()
        {
            var sample = new Sample { Name = "node", Count = 3 };
            Sample back = JSONSerializer.Deserialize<Sample>(JSONSerializer.Serialize(sample));
            Assert.Equal("node", back.Name);
            Assert.Equal(3, back.Count);

            string file = Path.GetTempFileName();
            JSONSerializer.SerializeToFile(sample, file);
            Assert.Equal(3, JSONSerializer.DeserializeFromFile<Sample>(file).Count);
            // Malformed text deserializes to null rather than throwing, but a null string throws
            // ArgumentNullException.
            Assert.Null(JSONSerializer.Deserialize<Sample>("{ broken"));
            Assert.Throws<ArgumentNullException>(() => JSONSerializer.Deserialize<Sample>(null));
        }

        [Fact]
        public void XmlRoundTripsThroughStringAndFile()
        {
            var sample = new Sample { Name = "node", Count = 3 };
            Assert.Equal("node", XMLSerializer.Deserialize<Sample>(XMLSerializer.Serialize(sample)).Name);

            string file = Path.GetTempFileName();
            XMLSerializer.SerializeToFile(sample, file);
            Assert.Equal(3, XMLSerializer.DeserializeFromFile<Sample>(file).Count);
            // Each property is written as a child element of the root, here Count with the text
            // "3".
            Assert.Equal("3", System.Xml.Linq.XDocument.Load(file).Root.Element("Count").Value);
            // Unclosed XML, and a file holding text that is not XML, both give null.
            Assert.Null(XMLSerializer.Deserialize<Sample>("<Sample><Count>x</Count>"));
            File.WriteAllText(file, "plain text");
            Assert.Null(XMLSerializer.DeserializeFromFile<Sample>(file));
        }

        [Fact]
        public void MessengerViewModelAndSoftwarePath()
        {
            var received = new List<string>();
            Messenger.MessageReceivedDelegate handler = received.Add;
            // The messenger event is static, so the handler is removed right after the send to
            // keep later messages out of this list.
            Messenger.MessageReceived += handler;
            Messenger.Send("hello");
            Messenger.MessageReceived -= handler;
            Assert.Equal(new[] { "hello" }, received);

            var viewModel = new SampleViewModel();
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // PropertyChanged reports the name that was passed in, and an empty name throws
            // ArgumentException.
            viewModel.RaisePropertyChanged("Count", 1, 2);
            Assert.Equal(new[] { "Count" }, changed);
            Assert.Throws<ArgumentException>(() => viewModel.RaisePropertyChanged("", 1, 2));

            // The software path is the application base folder on Windows and "." on other
            // systems.
            Assert.Equal(OperatingSystem.IsWindows() ? AppContext.BaseDirectory : ".", Utility.GetSoftwarePath());
        }
    }
}
