/*
 * Unit tests for assorted framework helpers: currency lookup, date and day-count helpers, time
 * zone names, plugin loading from a folder, JavaScript and XML text helpers, a list-backed
 * observable subject, named kernel events and IPC remoting registration. Most tests call static
 * helpers directly and compare the results with fixed expected values. The culture test and the
 * remoting test undo the global state they change in finally blocks. The plugin tests copy
 * assemblies into new temp folders before loading from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Src.Common;
using Brarovo.Framework.Src.Localization;
using Brarovo.Framework.Windows;
using Brarovo.Front.Api.Data.Payments;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public class CurrencyTests
    {
        [Fact]
        public void CurrenciesAreFoundByIsoNameWithRublesAsDefault()
        {
            // The expected list is ordered, so the helper's order is part of what is checked.
            Assert.Equal(new[] { "RUB", "VND", "UAH", "KZT", "MDL", "BYR", "EUR", "AZN" },
                BraratroNetCurrencyHelper.GetAvailableCurrencies().Select(c => c.IsoName));
            Assert.Equal("EUR", BraratroNetCurrencyHelper.GetCurrencyByIsoName("EUR").IsoName);
            // An unknown code falls back to the very DefaultCurrency instance.
            Assert.Same(BraratroNetCurrencyHelper.DefaultCurrency, BraratroNetCurrencyHelper.GetCurrencyByIsoNameOrDefault("XXX"));
            Assert.Same(BraratroNetCurrencyHelper.DefaultBonusCurrency, BraratroNetCurrencyHelper.GetBonusCurrencyByCurrencyIsoName("RUB"));
        }

        [Fact]
        public void UnknownIsoNameThrows()
        {
            // The strict lookups throw KeyNotFoundException for unknown codes.
            Assert.Throws<KeyNotFoundException>(() => BraratroNetCurrencyHelper.GetCurrencyByIsoName("XXX"));
            Assert.Throws<KeyNotFoundException>(() => BraratroNetCurrencyHelper.GetBonusCurrencyByCurrencyIsoName("XXX"));
        }
    }

    public class DateTimeUtilsTests
    {
        [Fact]
        public void WeekStartsOnMondayAndDatesConvert()
        {
            // Days are numbered from Monday as 0 to Sunday as 6.
            Assert.Equal(0, DateTimeUtils.GetDayOfWeekNumber(DayOfWeek.Monday));
            Assert.Equal(DayOfWeek.Sunday, DateTimeUtils.GetDayOfWeek(6));
            // One day after the Unix epoch in UTC is 86400 seconds.
            Assert.Equal(86400, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToUnixTime());
            // LastDayOfMonth gives the last second of the month: February 2024 is a leap month
            // ending on the 29th.
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59), new DateTime(2024, 2, 10).LastDayOfMonth());
            Assert.True(new DateTime(2024, 2, 29).IsLeapDate());
            // MinMax clamps: 1 March is below the lower bound 9 March, so the bound is returned.
            Assert.Equal(new DateTime(2025, 3, 5), new DateTime(2025, 3, 9).Min(new DateTime(2025, 3, 5)));
            Assert.Equal(new DateTime(2025, 3, 9), new DateTime(2025, 3, 1).MinMax(new DateTime(2025, 3, 9), new DateTime(2025, 3, 20)));
        }

        [Fact]
        public void FirstDayOfWeekFollowsTheCulture()
        {
            // The UI culture is changed for the thread and restored in finally so other tests keep
            // theirs.
            var culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
                // Under ru-RU weeks start on Monday: 13 December 2026 is a Sunday in the week from
                // 7 December, and the time of day is dropped.
                Assert.Equal(new DateTime(2026, 12, 7), new DateTime(2026, 12, 13, 15, 0, 0).FirstDayOfWeek());
                Assert.Equal(DayOfWeek.Monday, DateTimeUtils.GetWeekDays().First());
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// Russian plural forms: 1 and 21 take "день", 2 and 104 take "дня", and 5 and 12 take
        /// "дней", since 11 to 14 always take the many form.
        /// </summary>
        [Theory]
        [InlineData(1, "день"), InlineData(2, "дня"), InlineData(5, "дней"), InlineData(12, "дней"), InlineData(21, "день"), InlineData(104, "дня")]
        public void DayCountTakesItsRussianForm(int days, string word)
        {
            Assert.Equal(word, DateTimeUtils.GetStringRepresentationOfDaysCount(days));
        }
    }

    public class TimeZoneLocalizerTests
    {
        [Fact]
        public void KnownIdsAreTranslatedAndOthersKeepTheSystemName()
        {
            // The default zone id has a fixed Russian name.
            Assert.Equal("(UTC+03:00) Москва, Санкт-Петербург, Волгоград", TimeZoneLocalizer.GetLocalizedName(TimeZoneLocalizer.DefaultTimeZoneId));
            // The first system zone other than UTC is expected to keep its own display name.
            var system = TimeZoneInfo.GetSystemTimeZones().First(z => z.Id != "UTC");
            Assert.Equal(system.DisplayName, TimeZoneLocalizer.GetLocalizedName(system.Id));
            // The localized list has one entry per installed zone.
            Assert.Equal(TimeZoneInfo.GetSystemTimeZones().Count, TimeZoneLocalizer.GetSystemTimeZonesNamesLocalized().Count);
        }
    }

    public class LibsLoaderTests
    {
        [Fact]
        public void LoadsOneInstanceOfEachImplementingTypeAndSkipsWhatIsNoAssembly()
        {
            string folder = Path.Combine(Path.GetTempPath(), "libs-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // One real assembly with one implementation of the interface lies next to a text file
            // named .dll; the broken file is skipped and exactly one instance is created.
            File.Copy(typeof(CardPaymentItemAdditionalData).Assembly.Location, Path.Combine(folder, "Brarovo.Front.Api.dll"));
            File.WriteAllText(Path.Combine(folder, "broken.dll"), "not an assembly");
            var found = new List<IPaymentItemAdditionalData>();

            LibsLoader.LoadLibs(found, folder);

            Assert.IsType<CardPaymentItemAdditionalData>(Assert.Single(found));
        }

        /// <summary>
        /// PluginBase and IntermediatePlugin are abstract, so only IndirectPlugin can be
        /// instantiated, and it reaches PluginBase through the intermediate class.
        /// </summary>
        public abstract class PluginBase
        {
        }

        public abstract class IntermediatePlugin : PluginBase
        {
        }

        public class IndirectPlugin : IntermediatePlugin
        {
        }

        [Fact]
        public void ATypeDerivedThroughAnAbstractClassIsLoaded()
        {
            string folder = Path.Combine(Path.GetTempPath(), "libs-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // This test assembly itself is copied in as the plugin library.
            File.Copy(typeof(IndirectPlugin).Assembly.Location, Path.Combine(folder, "Plugins.dll"));
            var found = new List<PluginBase>();

            LibsLoader.LoadLibs(found, folder);

            Assert.IsType<IndirectPlugin>(Assert.Single(found));
        }
    }

    public class TextHelpersTests
    {
        [Fact]
        public void TextIsEscapedForJavaScript()
        {
            Assert.Equal("a\\u0027b\\\"c\\u003c\\n", "a'b\"c<\n".ToJsString());
            // JavaScript months start at 0, so March is written as 2.
            Assert.Equal("new Date(2015, 2, 7, 14, 5, 9, 250)", new DateTime(2015, 3, 7, 14, 5, 9, 250).ToJSDateNewObject());
            // The object is serialized to JSON and then escaped as a JavaScript string.
            Assert.Equal("{\\\"Name\\\":\\\"x\\u003c\\\"}", JSStringExtensions.ToJsonStringWithoutSpecialSymbols(new { Name = "x<" }));
        }

        [Fact]
        public void ListIndexOutOfRangeGivesTheDefaultAndXmlIsOneString()
        {
            var list = new List<string> { "a" };
            // Out-of-range indexes, negative ones included, give the type's default or the
            // supplied fallback.
            Assert.Equal("a", list.GetOrDefault(0));
            Assert.Null(list.GetOrDefault(3));
            Assert.Equal("z", list.GetOrDefault(-1, "z"));
            // The encoder yields a single string of indented XML with the platform's line breaks.
            Assert.Equal("<doc>\n  <left>x</left>\n</doc>".Replace("\n", Environment.NewLine),
                Assert.Single(new XmlStringEncoder().Encode(new XElement("doc", new XElement("left", "x")))));
        }
    }

    public class LinkedListSubjectTests
    {
        [Fact]
        public void ObserversAreCalledInOrderUntilTheyUnsubscribe()
        {
            var subject = new LinkedListSubject<int>();
            var calls = new List<string>();
            // Disposing this subscription stops it before value 2; the second observer receives
            // both values and the error, and a separate subject reports completion.
            var first = subject.Subscribe(v => calls.Add("first " + v));
            subject.Subscribe(v => calls.Add("second " + v), e => calls.Add("second " + e.Message));
            var completed = new LinkedListSubject<int>();
            completed.Subscribe(v => { }, () => calls.Add("done"));

            subject.OnNext(1);
            first.Dispose();
            subject.OnNext(2);
            subject.OnError(new Exception("boom"));
            completed.OnCompleted();

            Assert.Equal(new[] { "first 1", "second 1", "second 2", "second boom", "done" }, calls);
        }
    }

    public class NamedEventHelperTests
    {
        [Fact]
        public void ExistingEventIsOpenedByItsGlobalNameAndReset()
        {
            string name = "brarovo-test-" + Guid.NewGuid();
            // The event is created signalled under the global kernel name the helper builds;
            // opening it resets it, so WaitOne(0) fails until Set is called.
            using (var created = new EventWaitHandle(true, EventResetMode.ManualReset, Win32KernelObjectsHelper.GetKernelObjectName(name, true)))
            using (var opened = NamedEventHelper.OpenExisting(name, true))
            {
                Assert.False(created.WaitOne(0));
                opened.Set();
                Assert.True(created.WaitOne(0));
            }
            // A name with no existing event gives null instead of throwing.
            Assert.Null(NamedEventHelper.OpenExisting("brarovo-missing-" + Guid.NewGuid(), false));
        }
    }

    public class RemotingHelperTests
    {
        public interface IEcho
        {
            string Echo(string text);
        }

        /// <summary>
        /// Deriving from MarshalByRefObject lets the service be called by reference across the IPC
        /// channel.
        /// </summary>
        public class EchoService : MarshalByRefObject, IEcho
        {
            public string Echo(string text) => "echo " + text;
        }

        [Fact]
        public void ARegisteredServiceAnswersThroughItsChannelAndOnlyInterfacesRegister()
        {
            // Passing a class as the exposed type throws, since only interfaces may be registered.
            Assert.Throws<BrarovoException>(() => RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<EchoService, EchoService>(7));
            // An in-memory log4net appender captures the registration message checked below.
            var log = new log4net.Appender.MemoryAppender();
            log4net.Config.BasicConfigurator.Configure(log);
            RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<EchoService, IEcho>(7);
            try
            {
                RemotingHelper.RegisterClientChannel();
                // The channel name combines the interface name with the number 7 used at
                // registration.
                Assert.Equal("echo hi", RemotingHelper.GetObjectFromChannel<IEcho>(RemotingHelper.GetChannelName(nameof(IEcho), 7)).Echo("hi"));
                Assert.Contains(log.GetEvents(), e => e.RenderedMessage == $"Type EchoService has been registered on channel {RemotingHelper.GetChannelName(nameof(IEcho), 7)} as interface IEcho");
            }
            finally
            {
                // Unregistering in finally keeps the registration from leaking into other tests.
                RemotingHelper.UnregisterSingletonObject(typeof(IEcho), 7);
            }
        }
    }
}
