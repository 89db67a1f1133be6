/*
 * Exercises the security token service library against in-process test servers: an STS that knows
 * passwords, services, sessions and profiles, and a SAM server used for session lookups and its
 * SOAP bindings. Sts() seeds one STS with two users, two services, one session and one profile,
 * and Live() builds a token service pointed at it that logs in as the first user. Tests reach the
 * servers only through their Url and dispose them in finally, so the listening endpoint is
 * released even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using com.brirenix.idm.sts.library;
using com.brirenix.idm.sts.library.impl;
using com.brirenix.idm.sts.library.SAM;
using com.brirenix.idm.sts.library.util;
using Xunit;

namespace TAHM.Tests
{
    public class LiveTokenTests
    {
        /// <summary>
        /// Counts reported login failures; LoginFailed returns false, and the test expects exactly
        /// one report followed by an AuthenticationFailure, so false ends the attempt instead of
        /// prompting again.
        /// </summary>
        private class CountingCallback : AuthCallback
        {
            public int Failures;
            public string Password;
            public string GetRealm() { return "realm"; }
            public string GetUsername() { return "alice"; }
            /// <summary>
            /// Builds a new array from the Password field on each call.
            /// </summary>
            public char[] GetPassword() { return Password.ToCharArray(); }
            public bool LoginFailed() { Failures++; return false; }
        }

        private static StsServer.StsServer Sts()
        {
            var sts = new StsServer.StsServer(0);
            sts.Passwords["alice@realm"] = "geheim";
            sts.Passwords["bob@realm"] = "bobs";
            sts.Services.Add("tv");
            sts.Services.Add("mail");
            // The session the session-based lookups below resolve to the second user.
            sts.Sessions["s1"] = "bob@realm";
            // Registers the one profile the profile-based lookup asks for; the test expects any
            // other profile name to be refused.
            sts.Profile("bob@realm", "kids");
            return sts;
        }

        private static SecurityTokenService Live(StsServer.StsServer sts, AuthCallback callback = null)
        {
            var config = new SimpleConfiguration { StsEndpointAddress = sts.Url, ServiceId = "tv", MaxTokenServiceTimeDifference = 60000 };
            // Without a callback, the default one supplies the first seeded user's credentials, so
            // issued tokens name that user as subject.
            return SecurityTokenServiceFactory.CreateFactory().NewService(config, callback ?? new DefaultAuthCallback("alice", "realm", "geheim".ToCharArray()));
        }

        [Fact]
        public void LiveTokensComeFromTheStsAndAreCached()
        {
            StsServer.StsServer sts = Sts();
            SecurityTokenService service = Live(sts);
            try
            {
                // Tokens come back in the order of the requested audiences, each with the
                // logged-in user as subject.
                SecurityToken[] tokens = service.GetTokens(new[] { "mail", "tv" }, 0);
                Assert.Equal(new[] { "mail:alice", "tv:alice" }, tokens.Select(t => t.GetAudience() + ":" + t.GetSubject().GetName()));
                // Session, user-id and profile lookups issue tokens for the user they resolve to,
                // not for the one who logged in.
                Assert.Equal("bob", service.GetTokensForSession(new[] { "tv" }, "s1", 0)[0].GetSubject().GetName());
                Assert.Equal("bob", service.GetTokensForUserID(new[] { "mail" }, "bob@realm", IDType.ID_ALIA, null, 0)[0].GetSubject().GetName());
                Assert.Equal("bob", service.GetTokensForUserIDAndProfile(new[] { "mail" }, "bob@realm", null, null, "kids", 0)[0].GetSubject().GetName());

                // Each lookup of something the server does not know raises its own failure type:
                // unknown session, unregistered service, unknown user and unknown profile.
                Assert.Throws<InvalidSessionFailure>(() => service.GetTokensForSession(new[] { "tv" }, "s9", 0));
                Assert.Throws<WrongServiceIdException>(() => service.GetTokens(new[] { "radio" }, 0));
                Assert.Throws<InvalidUserIDFailure>(() => service.GetTokensForUserID(new[] { "tv" }, "carol@realm", null, null, 0));
                Assert.Throws<InvalidProfileFailure>(() => service.GetTokensForUserIDAndProfile(new[] { "tv" }, "bob@realm", null, null, "adults", 0));
            }
            finally
            {
                sts.Dispose();
            }
            // Runs after the server is disposed, so both calls must be answered from the cache,
            // and the very same token object is expected each time.
            Assert.Same(service.GetTokens(new[] { "tv" }, 0)[0], service.GetTokens(new[] { "tv" }, 0)[0]);
        }

        [Fact]
        public void WrongPasswordIsReportedToTheCallbackAndFailsTheLogin()
        {
            StsServer.StsServer sts = Sts();
            try
            {
                var callback = new CountingCallback { Password = "falsch" };
                // The STS refuses the wrong password; the failure is reported once to the callback
                // before AuthenticationFailure reaches the caller.
                Assert.Throws<AuthenticationFailure>(() => Live(sts, callback).GetTokens(new[] { "tv" }, 0));
                Assert.Equal(1, callback.Failures);
            }
            finally
            {
                sts.Dispose();
            }
        }

        [Fact]
        public void TestModeResolvesSessionsThroughSam()
        {
            // The trailing slash lets dir + file name form the paths written below.
            string dir = Path.Combine(Path.GetTempPath(), "tahm-tokens", Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            // The token file holds an assertion for the tv service, serialized with the same key
            // string the callback below passes as its password.
            File.WriteAllText(dir + "tv.xml", new StsServer.SamlAssertion { Audience = "tv", User = "bob", Realm = "realm" }.ToXml("geheim").OwnerDocument.OuterXml);
            // Maps a user and service pair to that file; no STS runs in this test, so tokens in
            // test mode come from these files.
            File.WriteAllText(dir + "tokens.xml", "<TestTokens><TokenReference userId='bob@realm' serviceId='tv'>tv.xml</TokenReference></TestTokens>");
            var sam = new SamServer.SamServer(0) { AppId = "tahm", AppSecret = "app-secret" };
            sam.Sessions["s1"] = "bob@realm";
            try
            {
                // SimulateSam is false, so session owners are looked up on the SAM server, which
                // checks the configured app id and secret.
                var config = new SimpleConfiguration { TestMode = true, SimulateSam = false, ServiceId = "tv", TestTokenPath = dir, TestTokenConfigFile = "tokens.xml",
                                                       SamEndpointAddress = sam.Url, SamAppId = "tahm", SamAppSecret = "app-secret" };
                SecurityTokenService service = SecurityTokenServiceFactory.CreateFactory().NewService(config, new DefaultAuthCallback("alice", "realm", "geheim".ToCharArray()));

                Assert.Equal("bob", service.GetTokensForSession(new[] { "tv" }, "s1", 0)[0].GetSubject().GetName());
                Assert.Throws<InvalidSessionFailure>(() => service.GetTokensForSession(new[] { "tv" }, "s2", 0));
                // Changing the secret on the same config object takes effect once cached tokens
                // are dropped; the SAM server then refuses the call, which surfaces as a runtime
                // failure rather than a session failure.
                config.SamAppSecret = "wrong";
                service.InvalidateAllTokens();
                Assert.Throws<STSRuntimeException>(() => service.GetTokensForSession(new[] { "tv" }, "s1", 0));
            }
            finally
            {
                sam.Dispose();
            }
        }

        [Fact]
        public void EachSamBindingGetsTheStandInsAnswer()
        {
            var sam = new SamServer.SamServer(0);
            // Each Answer sets the one output field the server returns for a SOAP operation and
            // returns the server, so the calls chain.
            sam.Answer("GetLastLogin", "last", "2026-12-01T10:00:00").Answer("QuotaInUse", "quota", "42").Answer("CreateCSAServiceSession", "ssid", "csa-1")
               .Answer("ListPINUsers", "TID", "t-1").Answer("GetSessionData", "errormessage", "none").Answer("ClearingCancel", "errormessage", "cancelled")
               .Answer("CheckAuthenticate2", "agelevel", "18").Answer("CreateIssue", "issueid", "i-7").Answer("SessionStop", "errormessage", "stopped");
            try
            {
                string text, tid; DateTime? time; bool specified; ListedPINUser[] users; field[] fields;
                var authentication = new authenticationBinding { Url = sam.Url };
                // The return value is the result code, expected as four zeros; the out time is
                // parsed from the string the server was told to answer.
                Assert.Equal("0000", authentication.GetLastLogin("bob", "alia", out text, out time, out specified));
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), time);
                string quota;
                Assert.Equal("0000", new bsp_backendBinding { Url = sam.Url }.QuotaInUse("g", "i", "so", out text, out quota));
                Assert.Equal("42", quota);
                string ssid;
                new csaBinding { Url = sam.Url }.CreateCSAServiceSession("g", "p", "c", "case", out text, out ssid);
                Assert.Equal("csa-1", ssid);
                // Several outputs reuse the same locals, so only the field set through Answer is
                // checked for each binding.
                new pin_managementBinding { Url = sam.Url }.ListPINUsers("s", "w", "p", null, out text, out tid, out time, out specified, out text, out users);
                Assert.Equal("t-1", tid);
                new sessiondata_exchangeBinding { Url = sam.Url }.GetSessionData("s", "f", out text, out fields);
                Assert.Equal("none", text);
                new billingBinding { Url = sam.Url }.ClearingCancel("s", "pay", out text);
                Assert.Equal("cancelled", text);
                string remaining, age;
                new avsBinding { Url = sam.Url }.CheckAuthenticate2("s", "l", null, out text, out tid, out time, out specified, out text, out remaining, out age);
                Assert.Equal("18", age);
                string issue;
                new issue_trackingBinding { Url = sam.Url }.CreateIssue("u", "alia", "url", "1", "t", "apps", out text, out issue);
                Assert.Equal("i-7", issue);
                new sessionBinding { Url = sam.Url }.SessionStop("s", null, out text);
                Assert.Equal("stopped", text);
            }
            finally
            {
                sam.Dispose();
            }
        }
    }
}
