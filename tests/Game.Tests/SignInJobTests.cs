/*
 * Exercises Facebook login with its conflict dialogs and friend invites, and platform sign-in to
 * Google Play Games and Game Center, each from a started GameRun. Checks cover the client social
 * state, the stored player id and the social ids the server keeps per player. Facebook login, the
 * active Social platform and the UNITY_PLATFORM and SOCIAL_USER_ID environment variables outlive a
 * run. The constructor and Dispose therefore log out, reset the platform and clear UNITY_PLATFORM,
 * and the test that sets SOCIAL_USER_ID clears it in a finally.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Facebook.Unity;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Facebook connect and invite, and the platform sign-in, each from the game started into Home.
    /// </summary>
    [Collection("Engine")]
    public class SignInJobTests : System.IDisposable
    {
        // The sign-in stand-ins keep their user for the process, as a device keeps its sign-ins.
        public SignInJobTests()
        {
            FB.LogOut();
            Social.Active = new LocalSocialPlatform();
        }

        public void Dispose()
        {
            FB.LogOut();
            Social.Active = new LocalSocialPlatform();
            // Tests that set UNITY_PLATFORM rely on this to keep it from reaching the next test.
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        }

        [Fact]
        public void ConnectingToFacebookLinksTheUserToThePlayerOnTheServer()
        {
            using (var run = new GameRun())
            {
                var social = run.Get<SocialStateModel>();
                // Connecting is expected to add 10 diamonds, measured against this balance.
                int diamonds = run.Get<CurrencyStateModel>().GetState().diamonds;
                var button = InviteButton();
                // Before login the invite button offers Connect; the same button connects and
                // later invites.
                Assert.Equal("Connect", button.text.text);

                button.OnButtonClick();
                Assert.True(GameRun.RunUntil(() => social.GetState().facebookId == "local-player"));

                var server = run.Server.Store.Players.Single();
                // The server links the Facebook user right after login, but the client's
                // socialState reaches the server only with the forced sync below.
                Assert.Equal("local-player", GameServer.Server.SocialId(server, "Facebook"));
                Assert.Equal(diamonds + 10, run.Get<CurrencyStateModel>().GetState().diamonds);
                run.Get<ModelSyncService>().ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => server.State("socialState") != null && (string)server.State("socialState")["facebookId"] == "local-player"));
            }
        }

        [Fact]
        public void AnotherPlayersFacebookUserMeetsTheConflictDialogWhoseChoicesKeepOrSwitchThePlayer()
        {
            using (var run = new GameRun())
            {
                var device = run.Server.Store.Players.Single();
                // A second saved player is created from the device player's data and linked to the
                // same Facebook user, so the login finds a conflict.
                var saved = run.Server.Store.Create(device.PlayerData, GameServer.Stamps.Format(System.DateTime.UtcNow));
                saved.State("playerState")["name"] = "Saved Girl";
                saved.Doc["social"] = new JsonObject { ["Facebook"] = "local-player" };
                run.Server.Store.Save(saved);
                var modals = run.Get<IModalityManager>();
                var login = new GameObject("FacebookLoginButton").AddComponent<FacebookLoginButton>();

                login.OnLoginClick();
                Assert.True(GameRun.RunUntil(() => modals.GetById("GeneralDialog") != null));
                // Use this game logs Facebook out and keeps the device player, leaving no Facebook
                // id on the client or the server.
                Answer(modals, "Use this game");
                Assert.True(GameRun.RunUntil(() => !FB.IsLoggedIn, 100));
                Assert.Equal(device.Id.ToString(), PlayerId.Get());
                Assert.Equal("", run.Get<SocialStateModel>().GetState().facebookId);
                Assert.Null(GameServer.Server.SocialId(device, "Facebook"));

                login.OnLoginClick();
                Assert.True(GameRun.RunUntil(() => modals.GetById("GeneralDialog") != null));
                // The device's back button answers as the dialog's first button, Load saved game.
                Assert.True(((AppModalHandle)modals.GetById("GeneralDialog")).View.GetComponent<GeneralDialogView>().HandleBackButtonPress());
                Assert.True(GameRun.RunUntil(() => run.Get<PlayerStateModel>().GetState().name == "Saved Girl"));
                Assert.Equal(saved.Id.ToString(), PlayerId.Get());
                Assert.True(GameRun.RunUntil(() => run.Get<SocialStateModel>().GetState().facebookId == "local-player"));
            }
        }

        [Fact]
        public void AnotherFacebookUserOnALinkedGameIsOfferedANewGameOrTheSavedOne()
        {
            using (var run = new GameRun())
            {
                var social = run.Get<SocialStateModel>();
                var modals = run.Get<IModalityManager>();
                var login = new GameObject("FacebookLoginButton").AddComponent<FacebookLoginButton>();
                login.OnLoginClick();
                // The first login links local-player to the only server player, kept as first.
                Assert.True(GameRun.RunUntil(() => social.GetState().facebookId == "local-player"));
                var first = run.Server.Store.Players.Single();
                FB.LogOut();
                // A different Facebook user now logs in on a game already linked to local-player.
                System.Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "other-user");
                try
                {
                    login.OnLoginClick();
                    Assert.True(GameRun.RunUntil(() => modals.GetById("GeneralDialog") != null));
                    // Saved game keeps the linked player: Facebook logs out and the client id
                    // stays local-player.
                    Answer(modals, "Saved game");
                    Assert.False(FB.IsLoggedIn);
                    Assert.Equal("local-player", social.GetState().facebookId);

                    login.OnLoginClick();
                    Assert.True(GameRun.RunUntil(() => modals.GetById("GeneralDialog") != null));
                    // New game creates a second server player linked to other-user and switches to
                    // it, while the first keeps its own link.
                    Answer(modals, "New game");
                    Assert.True(GameRun.RunUntil(() => social.GetState().facebookId == "other-user"));
                    var second = run.Server.Store.Players.Single(p => p.Id != first.Id);
                    Assert.Equal(second.Id.ToString(), PlayerId.Get());
                    Assert.Equal("other-user", GameServer.Server.SocialId(second, "Facebook"));
                    Assert.Equal("local-player", GameServer.Server.SocialId(first, "Facebook"));
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("SOCIAL_USER_ID", null);
                }
            }
        }

        [Fact]
        public void InvitingFacebookFriendsSendsTheAppInviteWithTheConfiguredLinks()
        {
            using (var run = new GameRun())
            {
                // SentInvites grows across the process, so only invites past this count belong to
                // this test.
                int sent = FB.Mobile.SentInvites.Count;
                bool? result = null;
                run.Get<SocialNetworkAppRequestSignal>().AddListener((ok, raw) => result = ok);
                var button = InviteButton();
                button.OnButtonClick();
                Assert.True(GameRun.RunUntil(() => run.Get<ISocialNetworkService>().IsLoggedInAndVerified));
                // Toggling the object runs its enable handling again, which is expected to refresh
                // the caption to Invite after login.
                button.gameObject.SetActive(false);
                button.gameObject.SetActive(true);
                Assert.Equal("Invite", button.text.text);

                button.OnButtonClick();

                // The app request signal is expected to report success by the time the click
                // returns, and the invite to carry the configured app link and preview image.
                Assert.True(result);
                var invite = FB.Mobile.SentInvites.Skip(sent).Single();
                Assert.Equal("local-player", invite.FromUserId);
                Assert.Equal("https://invite.example/app", invite.AppLinkUrl.ToString());
                Assert.Equal("https://invite.example/preview.png", invite.PreviewImageUrl.ToString());
            }
        }

        [Fact]
        public void SigningInToGooglePlayGamesAuthenticatesHidesTheButtonAndLinksThePlayer()
        {
            using (var run = new GameRun())
            {
                // Started as on a desktop, so nothing signed in at the start; the button is made as on Android.
                System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
                var socialService = run.Get<ISocialService>();
                // Made after the variable is set, so the button sees Android and stays active.
                var button = new GameObject("GooglePlayBtn").AddComponent<GooglePlayBtn>();
                Assert.True(button.gameObject.activeSelf);

                button.OnClick();

                Assert.True(socialService.IsAuthenticated);
                // Signing in hides the button, and the server is expected to record local-player
                // under PlayServices.
                Assert.False(button.gameObject.activeSelf);
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => GameServer.Server.SocialId(server, "PlayServices") == "local-player"));
            }
        }

        [Fact]
        public void OnAnIPhoneTheStartSignsInToGameCenterAndLinksThePlayer()
        {
            // Set before the run starts, so start-up signs in to Game Center by itself.
            System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
            using (var run = new GameRun())
            {
                Assert.True(run.Get<ISocialService>().IsAuthenticated);
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => GameServer.Server.SocialId(server, "GameCenter") == "local-player"));
                // On this platform a new Google Play button is expected to hide itself.
                Assert.False(new GameObject("GooglePlayBtn").AddComponent<GooglePlayBtn>().gameObject.activeSelf);
            }
        }

        static PhoneFBInviteButton InviteButton()
        {
            var go = new GameObject("PhoneFBInviteButton");
            // Made inactive so text can be assigned before the component's enable handling runs;
            // the few steps afterwards let it set its caption.
            go.SetActive(false);
            var button = go.AddComponent<PhoneFBInviteButton>();
            button.text = go.AddComponent<Text>();
            go.SetActive(true);
            GameRun.RunUntil(() => false, 5);
            return button;
        }

        /// <summary>Presses the open general dialog's button of the given caption.</summary>
        static void Answer(IModalityManager modals, string caption)
        {
            var view = ((AppModalHandle)modals.GetById("GeneralDialog")).View;
            // Clicks the single button whose child text equals the caption; a missing or repeated
            // caption makes Single throw.
            view.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>()?.text == caption).OnPointerClick(null);
        }
    }
}
