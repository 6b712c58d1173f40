/*
 * Checks enum descriptions, conversion between enums, and the messages shown for login statuses,
 * using private enums declared here.
 */
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Localization;
using System;
using System.Linq;
using Xunit;

namespace iPrintManage.Tests
{
    public class EnumAndLocalizationTests
    {
        /// <summary>
        /// Each value uses a different description source: a localizable resource key, a plain
        /// Description attribute, and none at all, in which case the value's name is expected.
        /// </summary>
        private enum Tab
        {
            [LocalizableDescription("STR_TAB_WINDOWS")]
            Windows,
            [System.ComponentModel.Description("Plain text")]
            Mac,
            Linux
        }

        /// <summary>
        /// Has the same names as Tab in another order, so conversion must go by name, not by
        /// number: Tab.Mac is 1 while OtherTab.Mac is 0.
        /// </summary>
        private enum OtherTab
        {
            Mac,
            Windows
        }

        [Fact]
        public void EnumChoicesCarryTheirLocalizedDescriptions()
        {
            EnumValueDescription[] choices = EnumHelper.GetAllValuesAndDescriptions(typeof(Tab)).ToArray();

            Assert.Equal(new Enum[] { Tab.Windows, Tab.Mac, Tab.Linux }, choices.Select(c => c.Value));
            Assert.Equal(new[] { Resources.STR_TAB_WINDOWS, "Plain text", "Linux" }, choices.Select(c => c.Description));
            // A type that isn't an enum is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => EnumHelper.GetAllValuesAndDescriptions(typeof(string)));
        }

        [Fact]
        public void ConvertGivesTheValueOrTheDefault()
        {
            Assert.Equal(Tab.Mac, Tab.Mac.Convert<Tab>());
            Assert.Equal(OtherTab.Mac, Tab.Mac.Convert<OtherTab>());
            // A target that isn't an enum gives its default value, which is null for string.
            Assert.Null(Tab.Mac.Convert<string>());
        }

        [Fact]
        public void StatusesMapToTheirLoginMessages()
        {
            Assert.Equal(Resources.STR_ERROR_SERVER_UNREACHABLE, iStatus.UNREACHABLE.GetLocaleMessage());
            // FAILURE shows the same message as UNREACHABLE.
            Assert.Equal(Resources.STR_ERROR_SERVER_UNREACHABLE, iStatus.FAILURE.GetLocaleMessage());
            Assert.Equal(Resources.STR_ERROR_INVALID_CREDENTIALS, iStatus.NOT_LOGGED_IN.GetLocaleMessage());
            // A status without a message of its own comes back as its enum name.
            Assert.Equal("CLIENT_ERR_CONFLICT", iStatus.CLIENT_ERR_CONFLICT.GetLocaleMessage());
        }
    }
}
