/*
 * Unit tests for the base libraries. They cover the user name, e-mail, version and boolean format
 * validators, XML and binary round trips through SerializerHelper, and adding an assembly's
 * exported IKnownType classes to KnownTypes only once.
 */
using System;
using System.Composition;
using System.Reflection;
using CalreTec.Serialization;
using CalreTec.Types.KnownTypes;
using CalreTec.Validation;
using CalreTec.Validation.Formats;
using CalreTec.Validation.UserNames;
using Xunit;

// The programs' statics (configuration file path, action catalogue) are process-wide, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalreTec.Tests
{
    public class ValidatorsTests
    {
        /// <summary>
        /// Passing cases are a mail address, a seven-digit number and a letter-led id. A short word
        /// and a digit-led string ending in '@' must fail.
        /// </summary>
        [Theory]
        [InlineData("john.doe@example.com", true)]
        [InlineData("1234567", true)]
        [InlineData("a12345", true)]
        [InlineData("abc", false)]
        [InlineData("1abcde@", false)]
        public void UserNameAcceptsMailPhoneOrWeChatId(string name, bool valid)
        {
            Assert.Equal(valid, new UserNameValidator().IsValid(name));
        }

        [Fact]
        public void EmailRejectsAddressWithoutDomain()
        {
            Assert.False(new EmailAddressValidator().IsValid("john.doe@"));
            // A value that is not a string is refused instead of throwing.
            Assert.False(new EmailAddressValidator().IsValid(42));
        }

        [Fact]
        public void VersionFormatNeedsFourNumbers()
        {
            // Validate returns null when the text passes and a non-null result otherwise. Three
            // numbers are one too few.
            Assert.Null(new VersionFormatValidator().Validate("1.2.3.4"));
            Assert.NotNull(new VersionFormatValidator().Validate("1.2.3"));
        }

        [Fact]
        public void EmptyDecoratorPassesBlankAndChecksText()
        {
            var v = new EmptyArgumentFormatValidatorDecorator(new BooleanFormatValidator());
            // Text of spaces only counts as blank and passes without reaching the boolean check.
            // "maybe" reaches that check and is refused.
            Assert.Null(v.Validate(" "));
            Assert.NotNull(v.Validate("maybe"));
        }
    }

    public class SerializerHelperTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int[] Values { get; set; }
        }

        [Fact]
        public void XmlRoundTripThroughFile()
        {
            var file = System.IO.Path.GetTempFileName();
            try
            {
                // The empty array means no extra known types are given to the XML serializer.
                SerializerHelper.XmlSave(file, new Sample { Name = "cfg", Values = new[] { 1, 2 } }, new Type[0]);
                var back = (Sample)SerializerHelper.XmlLoad(file, typeof(Sample), new Type[0]);
                Assert.Equal("cfg", back.Name);
                Assert.Equal(new[] { 1, 2 }, back.Values);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void BinaryRoundTripBindsOnlyCalreTecAndCoreTypes()
        {
            var information = new CalreTec.Types.Application.ApplicationInformation("MeldeDex", "1");
            // Assert.Equal compares the round-tripped object with the original through Equals. The
            // list comes back comparable element by element with an int array.
            Assert.Equal(information, SerializerHelper.BinaryDeserialize(SerializerHelper.BinarySerialize(information)));
            Assert.Equal(new[] { 1, 2 }, SerializerHelper.BinaryDeserialize(SerializerHelper.BinarySerialize(new System.Collections.Generic.List<int> { 1, 2 })));

            var otherLibrarysType = SerializerHelper.BinarySerialize(new System.Collections.Generic.LinkedList<int>(new[] { 1 }));
            // LinkedList<T> lives in System.Collections, outside the core library that holds
            // List<T>, so binary deserialization must refuse it.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SerializerHelper.BinaryDeserialize(otherLibrarysType));
        }
    }

    /// <summary>
    /// The MEF Export attribute is what lets AddCatalog find this class when it scans the test
    /// assembly.
    /// </summary>
    [Export(typeof(IKnownType))]
    public class SampleKnownType : IKnownType
    {
    }

    public class KnownTypesTests
    {
        [Fact]
        public void CatalogueAddsExportedTypesOnce()
        {
            var known = new KnownTypes();
            Type[] added = null;
            known.TypesAdded += (s, t) => added = t;
            known.AddCatalog(Assembly.GetExecutingAssembly());
            Assert.Contains(typeof(SampleKnownType), added);
            added = null;
            // A second scan of the same assembly finds nothing new: TypesAdded is not raised, so
            // added stays null.
            known.AddCatalog(Assembly.GetExecutingAssembly());
            Assert.Null(added);
            Assert.Single(known.Types, t => t == typeof(SampleKnownType));
        }
    }
}
