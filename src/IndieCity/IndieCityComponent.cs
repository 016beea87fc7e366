using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ICECoreLib;
using ICEBridgeLib;
using ICELandaLib;

namespace IndieCity
{
    // The IndieCityComponent manages the control and presentation of achievements and leaderboards.
    // It's responsible for setting up the Indiecity session, and deals with the details of that
    // so other parts of the game don't need to worry about them. Once an IndieCityComponent object's
    // Initialize() method has been called, the IndieCity achievements and leaderboards can be accessed,
    // and any IndieCity-specific UI can appear.
    //
    // - After creating an instance of this component and calling its Initialize() method,
    //   call RequestSessionStart() to start the session.
    // - The session must be started before any IndieCity-related functionality happens, such as
    //   leaderboards and achievements.
    // - Once the session has started, call the property UserName to determine the IndieCity user
    //   we're logged in as.
    // - For each game update, be sure to call the component's Update() method.
    // - When you want to shut down the game, always call EndSession() method to terminate the session.
    public class IndieCityComponent : GameComponent, IEventHandler, IAchievementEventHandler
    {
        /// <summary>
        /// Parses serviceID as a hyphenated 36-character GUID string, with hex groups of 8-4-4-4-12
        /// and hyphens at offsets 8, 13, 18 and 23. A shorter string throws
        /// ArgumentOutOfRangeException and a non-hex group throws FormatException, both before any
        /// COM object is created.
        /// </summary>
        public IndieCityComponent(
            String gameID,
            String serviceID,
            String serviceSecret,
            bool hasAchievements,
            bool hasLeaderboards,
            Game myGame) 
            : base(myGame)
        {
            // The component isn't active before the session has started
            this.Enabled = false;

            ServiceId svID = new ServiceId();
            // Data1 is parsed as an int and then cast to uint, so a group above 7FFFFFFF overflows
            // int.Parse and throws instead of wrapping.
            svID.Data1 = (uint) int.Parse(serviceID.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
            svID.Data2 = (ushort) int.Parse(serviceID.Substring(9, 4), System.Globalization.NumberStyles.HexNumber);
            svID.Data3 = (ushort) int.Parse(serviceID.Substring(14, 4), System.Globalization.NumberStyles.HexNumber);
            // The last eight bytes skip the hyphen at offset 23: offsets 19 and 21 come from the
            // fourth group, and 24 through 34 come from the final twelve hex digits.
            svID.Data4 = new byte[8] 
            {
                byte.Parse(serviceID.Substring(19, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(21, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(24, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(26, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(28, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(30, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(32, 2), System.Globalization.NumberStyles.HexNumber),
                byte.Parse(serviceID.Substring(34, 2), System.Globalization.NumberStyles.HexNumber),
            };

            // Set up the bridge that provides access to all IndieCity functionality.
            Type classType = Type.GetTypeFromCLSID(new Guid(CoBridge2ClassID));

            // The instance is created from the CLSID, so this throws if that class is not
            // registered on the machine.
            CoBridge2 bridge = (CoBridge2) Activator.CreateInstance(classType);

            // Credentials must be set on the bridge before the session is created, because
            // CreateDefaultGameSession is the call that consumes them.
            bridge.Initialise(gameID);
            bridge.SetServiceCredentials(GameService.GameService_IndieCityLeaderboardsAndAchievements,
                                         svID,
                                         serviceSecret);

            mSession = bridge.CreateDefaultGameSession();
            // The cookie is kept so Dispose can unregister the same handler; events may arrive on
            // HandleEvent from here on.
            mSessionCookie = mSession.RegisterEventHandler(0, 0, this);

            mSessionActive = false;
            mSessionStartPhase = SessionStartPhase.NOT_STARTED;

            // The user name is read once at construction and never refreshed, so UserName reflects
            // the user known to the bridge at this moment.
            mUserName = bridge.UserStore.GetUserFromId(mSession.UserId).Name;

            // Bring up the achievements manager.

            if (hasAchievements)
            {
                classType = Type.GetTypeFromCLSID(new Guid(CoAchievementManagerClassID));  

                // When hasAchievements is false, mAchievementManager and
                // mAchievementsUnlockedAtIndieCity stay null. The achievement accessors and
                // UnlockAchievement then throw NullReferenceException.
                mAchievementManager = (CoAchievementManager) Activator.CreateInstance(classType);                

                mAchievementManager.SetGameSession(mSession);

                mAchievementManager.InitialiseAchievements(null);

                // The achievement handler cookie is released only in Dispose, and only when a
                // manager exists.
                mAchievementCookie = ((IAchievementService) mAchievementManager).RegisterAchievementEventHandler(this);

                // This map holds only unlocked IDs; a missing key means locked or not yet known.
                mAchievementsUnlockedAtIndieCity = new Dictionary<long,bool>();
            }

            // Bring up the leaderboards manager.

            if (hasLeaderboards)
            {
                classType = Type.GetTypeFromCLSID(new Guid(CoLeaderboardManagerClassID));

                // When hasLeaderboards is false, mLeaderboardManager stays null, and the
                // leaderboard calls throw when the session is active.
                mLeaderboardManager = (CoLeaderboardManager) Activator.CreateInstance(classType);

                mLeaderboardManager.SetGameSession(mSession);

                mLeaderboardManager.InitialiseLeaderboards(null);
            }
        }

        // Make sure the session is no longer active when the object is destroyed
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are unregistered before the session ends, so the Ended event raised by
                // EndSession here is not delivered to this object during disposal.
                if (mAchievementManager != null)
                {
                    ((IAchievementService) mAchievementManager).UnregisterAchievementEventHandler(mAchievementCookie);
                }

                mSession.UnregisterEventHandler(mSessionCookie);

                if (mSession.IsSessionStarted())
                {
                    mSession.EndSession();
                }
            }

            base.Dispose(disposing);
        }

        //////////////////////
        // Public interface //
        //////////////////////

        // Request to start the IndieCity session. Once it has started, audit will take place and
        // the session will become fully active.
        // The startedDelegate argument is a delegate function that will called when the
        // session has become active.
        public void RequestSessionStart(ICCNotificationDelegate startedDelegate)
        {
            // Enabled doubles as a "start already requested" flag, so repeated calls while a start
            // is pending are ignored.
            if (!Enabled)
            {
                mSessionStartPhase = SessionStartPhase.REQUEST_SESSION;
                mSessionStartedDelegate = startedDelegate;

                // Request to start the session. Only once the session has actually started
                // will the component be enabled for update processing.
                mSession.RequestStartSession();
                // Update runs only while Enabled, so UpdateSession, which pumps session events,
                // begins only after the start request.
                Enabled = true;
            }
        }

        // Request to end the session. Once the session termination has been acknowledged
        // by the server, either the userSessionEndDelegate or portalSessionEndDelegate
        // delegate function will be called as appropriate.
        public void EndSession()
        {
            // EndSession is a no-op unless a start has been requested; the Ended event later
            // clears Enabled.
            if (Enabled)
            {
                mSession.EndSession();
            }
        }

        //////////////////////
        // Component Update //
        //////////////////////

        // Called each game update cycle to allow the IndieCity component to process network
        // messages and then respond accordingly. This ensures that it integrates properly with
        // the main game loop. You should override this method in your own component subclass to
        // ensure that this call is actually made. Only process your own stuff *after* making
        // this call in the override.
        public override void Update(GameTime gameTime)
        {
            // The idea of the session manager being updated is that new achievements and
            // leaderboard scores that are earned as a result of this session are passed out as
            // appropriate through the callable interface.
            mSession.UpdateSession();

            // See if a leaderboard page request has been asynchronously completed
            if (mSessionActive &&
                mCurrentlyLoadingLeaderboardPage != null &&
                mCurrentlyLoadingLeaderboardPage.PopulationState != LeaderboardPopulationState.LPS_PENDING)
            {
                // The pending page is cleared even if the delegate throws, so a faulty callback
                // cannot block later page requests.
                try
                {
                    if (mLeaderboardPageLoadDelegate != null)
                    {
                        // The delegate gets true only for LPS_POPULATED; any other non-pending
                        // state is reported as failure.
                        mLeaderboardPageLoadDelegate(mCurrentlyLoadingLeaderboardPage.PopulationState ==
                                                     LeaderboardPopulationState.LPS_POPULATED);
                    }
                }
                finally
                {
                    mCurrentlyLoadingLeaderboardPage = null;
                }
            }
        }

        ////////////////////
        // Achievement UI //
        ////////////////////

        // How many achievements exist?
        public int GetAchievementCount()
        {
            if (mSessionActive)
            {
                // -1 means the session is not yet active, which is distinct from a real count of
                // zero.
                return (int) mAchievementManager.AchievementGroup.AchievementCount;
            }
            else
            {
                return -1;
            }
        }

        // Return achievement information by referring to its specific ID
        public CoAchievement GetAchievementByID(long achievementID)
        {
            if (mSessionActive)
            {
                return mAchievementManager.AchievementGroup.GetAchievementFromId(achievementID);
            }
            else
            {
                return null;
            }
        }

        // Return achievement information via a sequential index (more useful for UIs)
        public CoAchievement GetAchievementByIndex(int index)
        {
            if (mSessionActive)
            {
                return mAchievementManager.AchievementGroup.GetAchievementFromIndex((uint) index);
            }
            else
            {
                return null;
            }
        }

        // Has this achievement ID been achieved by the user so far?
        public bool IsAchievementUnlocked(long achievementID)
        {
            // This has no session check, so before achievement data is fetched it reports false
            // for every ID.
            return mAchievementsUnlockedAtIndieCity.ContainsKey(achievementID);
        }

        // Unlock a specific achievement (using its ID, not sequential index)
        public void UnlockAchievement(long achievementID)
        {
            // Stress that this is to be used on a LOCAL INSTALL only (asynchronous)

            mAchievementManager.UnlockAchievement(achievementID);

            // Update local tracking data to match so as not to require a refresh from online storage
            mAchievementsUnlockedAtIndieCity[achievementID] = true;
        }

        // Request that the component refresh the achievement data from online storage. The
        // function you supply to the refreshCompleteDelegate argument will be called when the
        // async refresh is complete.
        public void RequestAchievementDataRefresh(ICCNotificationDelegate refreshCompleteDelegate)
        {
            if (mSessionActive)
            {
                if (mAchievementRefreshInfo != null)
                {
                    // Only one refresh can be pending at a time, and this includes the one started
                    // automatically during session startup.
                    throw new Exception("Previous achievement refresh request still being processed");
                }

                // Passing true also refreshes achievement values, so completion waits for both
                // OnAllAchievementsUpdated and OnUserAchievementsFetched.
                mAchievementRefreshInfo = new AchievementRefreshInfo(this, refreshCompleteDelegate, true);
            }
        }

        /////////////////////
        // Leaderboards UI //
        /////////////////////

        // Send a score to a leaderboard
        public void PostLeaderboardScore(int leaderboardID, long score)
        {
            // This has no session check, and GetLeaderboardFromId is assumed to return a board for
            // leaderboardID.
            mLeaderboardManager.GetLeaderboardFromId(leaderboardID).PostScore(score);
        }

        // Ask for a leaderboard page. The returned page object can then be used to request
        // the first, last, previous or next page.
        public CoLeaderboardPage RequestOpenLeaderboard(int leaderboardID, int pageSize, ICCLeaderboardPageLoadDelegate pageCompleteDelegate)
        {
            if (mSessionActive)
            {
                // All page requests share one pending slot, so a second request before Update
                // reports the first one throws.
                if (mCurrentlyLoadingLeaderboardPage != null)
                {
                    throw new Exception("Previous leaderboard page request still being processed");
                }

                mLeaderboardPageLoadDelegate = pageCompleteDelegate;
                // The global page is stored as pending; the caller's delegate fires from Update
                // once its state leaves LPS_PENDING.
                mCurrentlyLoadingLeaderboardPage = mLeaderboardManager.GetLeaderboardFromId(leaderboardID).GetGlobalPage((uint) pageSize);

                // For most purposes, you'll just call one of requestxxx on the page
                return mCurrentlyLoadingLeaderboardPage;
            }

            return null;
        }

        // Each of these lets us request the specific leaderboard we're interested in display first -
        // the first page, last page or the previous/next page relative to the existing one

        public void RequestFirstPage(CoLeaderboardPage page, ICCLeaderboardPageLoadDelegate pageCompleteDelegate)
        {
            if (mSessionActive)
            {
                if (mCurrentlyLoadingLeaderboardPage != null)
                {
                    throw new Exception("Previous leaderboard page request still being processed");
                }

                mLeaderboardPageLoadDelegate = pageCompleteDelegate;
                // The page is recorded before the request is issued, so a completion seen by the
                // next Update is always attributed to it.
                mCurrentlyLoadingLeaderboardPage = page;
                page.RequestFirst();
            }
        }

        public void RequestLastPage(CoLeaderboardPage page, ICCLeaderboardPageLoadDelegate pageCompleteDelegate)
        {
            if (mSessionActive)
            {
                if (mCurrentlyLoadingLeaderboardPage != null)
                {
                    throw new Exception("Previous leaderboard page request still being processed");
                }

                mLeaderboardPageLoadDelegate = pageCompleteDelegate;
                mCurrentlyLoadingLeaderboardPage = page;
                page.RequestLast();
            }
        }

        public void RequestPreviousPage(CoLeaderboardPage page, ICCLeaderboardPageLoadDelegate pageCompleteDelegate)
        {
            if (mSessionActive)
            {
                if (mCurrentlyLoadingLeaderboardPage != null)
                {
                    throw new Exception("Previous leaderboard page request still being processed");
                }

                mLeaderboardPageLoadDelegate = pageCompleteDelegate;
                mCurrentlyLoadingLeaderboardPage = page;
                page.RequestPrev();
            }
        }

        public void RequestNextPage(CoLeaderboardPage page, ICCLeaderboardPageLoadDelegate pageCompleteDelegate)
        {
            if (mSessionActive)
            {
                if (mCurrentlyLoadingLeaderboardPage != null)
                {
                    throw new Exception("Previous leaderboard page request still being processed");
                }

                mLeaderboardPageLoadDelegate = pageCompleteDelegate;
                mCurrentlyLoadingLeaderboardPage = page;
                page.RequestNext();
            }
        }

        ////////////////////
        // Internal logic //
        ////////////////////

        // The state of the IndieCity component as it's started
        enum SessionStartPhase
        {
            NOT_STARTED,
            REQUEST_SESSION,
            WAITING_FOR_ACHIEVEMENT_DATA,
            ACTIVE
        }

        // Reasons passed to the session end delegate when the session is terminated.
        public enum SessionEndReason
        {
            UNKNOWN,
            USER_REQUEST,               // Session ended at user's request
            NO_CONNECTION,              // IndieCity server unavailable (or no Internet)
            TIMEOUT,                    // Session timed out
            BAD_CREDENTIALS,            // The wrong combination of username and password provided
            NO_LICENSE                  // The game has not been purchased just yet
        }

        // We allow much of the session setup stuff to proceed asynchronously, so this class is used to track
        // the achievement data refresh progress.
        // - The IndieCity session will not be considered active until this part of the startup process
        //   is completed.
        // - !!! This class is aggregated from the main IndieCityComponent class
        private class AchievementRefreshInfo
        {
            /// <summary>
            /// The constructor issues the async requests at once, so the owner must assign this
            /// object to mAchievementRefreshInfo before events can arrive. The callbacks are
            /// delivered during UpdateSession, which runs afterwards.
            /// </summary>
            public AchievementRefreshInfo(
                IndieCityComponent ic, 
                ICCNotificationDelegate refreshCompleteDelegate,
                bool mustRefreshAchievementValues)
            {
                mAchievementsUpdated = false;
                mUserAchievementsFetched = false;
                mRefreshCompleteDelegate = refreshCompleteDelegate;
                
                // The completion of this call arrives in OnUserAchievementsFetched.
                ic.mAchievementManager.GetUserAchievementList(ic.mSession.UserId);

                // The startup path passes false, because the group's initialisation already raises
                // OnAllAchievementsUpdated.
                if (mustRefreshAchievementValues)
                {
                    ic.mAchievementManager.AchievementGroup.RefreshAchievementValues();
                }
            }

            public bool mAchievementsUpdated;
            public bool mUserAchievementsFetched;
            public ICCNotificationDelegate mRefreshCompleteDelegate;
        }
    
        // Handle backend events here
        public void HandleEvent(uint eventId, uint eventType, Array args)
        {
            // The main stuff happens when a session starts up or closes down
            if (eventType == (uint) GameSessionEvent.GameSessionEvent_Changed)
            {
                // Session startup
                if (eventId == (uint) GameSessionChangeEvent.GameSessionChangeEvent_Started)
                {
                    // Ensure this user has a license
                    CoAccessControl pAccessControl = (CoAccessControl) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CoAccessControlClassID)));
                    // The license check happens on every Started event, before any achievement
                    // loading.
                    pAccessControl.Initialise(mSession);

                    if (pAccessControl.LicenseState == LicenseState.LS_NOLICENSE)
                    {
                        // The flag survives until the Ended event, so the reason is reported as
                        // NO_LICENSE rather than the generic code from the backend.
                        mSessionEndBecauseNoLicense = true;
                        mSession.EndSession();
                        return;
                    }

                    // Without achievements the session becomes active immediately. Otherwise it
                    // becomes active only when both achievement events have arrived.
                    if (mAchievementManager != null)
                    {
                        mSessionStartPhase = SessionStartPhase.WAITING_FOR_ACHIEVEMENT_DATA;
                        mAchievementRefreshInfo = new AchievementRefreshInfo(this, null, false);
                    }
                    else
                    {
                        sessionActiveStateReached();
                    }
                }
                // Session shutdown
                if (eventId == (uint) GameSessionChangeEvent.GameSessionChangeEvent_Ended)
                {
                    // We don't need to do anything when a session closes other than detect why it has
                    // closed
                    this.Enabled = false;
                    // Any pending leaderboard or refresh state is left as is, but Update and the
                    // active checks stop using it.
                    mSessionActive = false;

                    if (mSessionEndDelegate != null)
                    {
                        SessionEndReason sessionEndReasonForDelegate;

                        // Since we ended the session internally because of one specific reason, analyse
                        // that immediately rather than just supplying the more general error code
                        if (mSessionEndBecauseNoLicense)
                        {
                            sessionEndReasonForDelegate = SessionEndReason.NO_LICENSE;
                        }
                        else
                        {
                            // This expects args to be an object array whose first element is a
                            // boxed uint reason code; any other shape throws InvalidCastException.
                            switch ((GameSessionReasonCode) ((uint) ((System.Object[]) args)[0]))
                            {
                                case GameSessionReasonCode.GSR_UserRequest:
                                    sessionEndReasonForDelegate = SessionEndReason.USER_REQUEST;
                                    break;

                                case GameSessionReasonCode.GSR_NoConnection:
                                    sessionEndReasonForDelegate = SessionEndReason.NO_CONNECTION;
                                    break;

                                case GameSessionReasonCode.GSR_TimeOut:
                                    sessionEndReasonForDelegate = SessionEndReason.TIMEOUT;
                                    break;

                                case GameSessionReasonCode.GSR_BadCredentials:
                                    sessionEndReasonForDelegate = SessionEndReason.BAD_CREDENTIALS;
                                    break;

                                case GameSessionReasonCode.GSR_Unknown:
                                default:
                                    sessionEndReasonForDelegate = SessionEndReason.UNKNOWN;
                                    break;
                            }
                        }

                        mSessionEndDelegate(sessionEndReasonForDelegate);
                    }

                    // The flag is reset even when no end delegate is set, so a later session does
                    // not inherit NO_LICENSE.
                    mSessionEndBecauseNoLicense = false;
                }
            }
        }

        // Achievement and leaderboard events here

        public void OnAchievementGroupInitialised(CoAchievementGroup pGroup, bool modificationsDetected)
        {
            OnAllAchievementsUpdated();
        }

        // Unlocks are tracked locally in UnlockAchievement(), so nothing to do here
        public void OnAchievementUnlocked(int UserId, CoAchievement pAchievement)
        {
        }

        // Handled through OnAllAchievementsUpdated
        public void OnAchievementUpdated(long AchievementId, uint TrueValue, uint AwardCount)
        {
        }

        // We receive this asynchronously, in *addition* to the OnAchievementGroupInitialised and OnAchievementUpdated
        // events we'll receive after the group is initialised
        public void OnAllAchievementsUpdated()
        {
            // Use this to detect both during-session completion (i.e. after a session refresh instigated by
            // the user) and completion of the achievement data downloading during session startup.
            if (mAchievementRefreshInfo != null && !mAchievementRefreshInfo.mAchievementsUpdated)
            {
                mAchievementRefreshInfo.mAchievementsUpdated = true;

                checkIfAchievementDataComplete();
            }
        }

        // An asynchrnous event heralding that all GetUserAchievementList() event requests are completed
        public void OnUserAchievementsFetched(int UserId, Array args)
        {
            // This is necessary to track the personalised achievement data for this user. If this
            // event has not received notification, then the actual status of any particular achievement
            // is indeterminate.
            if (mAchievementRefreshInfo != null && !mAchievementRefreshInfo.mUserAchievementsFetched)
            {
                // Rebuild data
                mAchievementsUnlockedAtIndieCity.Clear();

                // A null list means no achievements are unlocked.
                if (args != null)
                {
                    foreach (CoAchievement a in ((System.Object[]) args))
                    {
                        mAchievementsUnlockedAtIndieCity[a.AchievementId] = true;
                    }
                }

                // Continue with startup logic
                mAchievementRefreshInfo.mUserAchievementsFetched = true;
                checkIfAchievementDataComplete();
            }
        }

        // Track this in OnAllAchievementsUpdated() and OnUserAchievementsFetched()
        private void checkIfAchievementDataComplete()
        {
            if (mAchievementRefreshInfo.mAchievementsUpdated && mAchievementRefreshInfo.mUserAchievementsFetched)
            {
                // Once all the asynchronous events have completed, continue with the caller's context - either
                // the ongoing session startup process (i.e. we're not yet active) or the completion of an
                // app-initiated refresh of achievement data.
                try
                {
                    // During startup the session-start callback is used instead of the refresh
                    // delegate, which is null on that path.
                    if (mSessionStartPhase == SessionStartPhase.WAITING_FOR_ACHIEVEMENT_DATA)
                    {
                        sessionActiveStateReached();
                    }
                    else if (mAchievementRefreshInfo.mRefreshCompleteDelegate != null)
                    {
                        mAchievementRefreshInfo.mRefreshCompleteDelegate();
                    }
                }
                finally
                {
                    // Clearing in finally allows a new refresh even if the callback throws.
                    mAchievementRefreshInfo = null;
                }
            }
        }

        // Update the session state to active
        private void sessionActiveStateReached()
        {
            // mSessionActive is set before the callback runs, so the callback can use the
            // achievement and leaderboard calls.
            mSessionActive = true;

            mSessionStartPhase = SessionStartPhase.ACTIVE;

            if (mSessionStartedDelegate != null)
            {
                mSessionStartedDelegate();
            }
        }

        // Ideally, we'd use COM bridge classes, but the ICE COM class registrations don't
        // work correctly for the 32-bit versions of Windows. This means we need to create
        // the class instances more painfully with an explicit class ID.
        // (ID is taken from ICEBridgeLib.h)
        const string CoBridge2ClassID = @"{0960DBE6-6D68-4882-959B-550DDCECD940}";

        // This is used to create the ICELanda achievements manager
        // (ID is taken from ICELanda.h)
        private const string CoAchievementManagerClassID = @"{A5AFD1F5-82E7-41EC-9EDB-0F9B6D995C20}";

        // This is used to create the ICELanda leaderboards manager
        // (ID is taken from ICELanda.h)
        private const string CoLeaderboardManagerClassID = @"{D950844E-309C-4EFD-9252-D765D2B3DEF7}";

        // This is used to create the ICECore access control object
        // (ID is taken from ICECore.h)
        private const string CoAccessControlClassID = @"{3CBB7C28-547B-4B0B-9FC6-25DB7B82E6AF}";

        //////////////////////////
        // IndieCity game state //
        //////////////////////////

        // Opaque IndieCity handles
        CoGameSession                   mSession;
        uint                            mSessionCookie;
        CoAchievementManager            mAchievementManager;
        uint                            mAchievementCookie;
        CoLeaderboardManager            mLeaderboardManager;

        // Session startup state
        SessionStartPhase               mSessionStartPhase;
        ICCNotificationDelegate         mSessionStartedDelegate;
        bool                            mSessionEndBecauseNoLicense;
        
        // Achievement state
        Dictionary<long, bool>          mAchievementsUnlockedAtIndieCity;
        /// <summary>
        /// This is non-null exactly while a refresh is pending, and it acts as the single-request
        /// guard.
        /// </summary>
        AchievementRefreshInfo          mAchievementRefreshInfo;

        // Leaderboard state
        CoLeaderboardPage               mCurrentlyLoadingLeaderboardPage;
        ICCLeaderboardPageLoadDelegate  mLeaderboardPageLoadDelegate;

        // Session state
        bool                            mSessionActive;     // is the session fully active?
        ICCSessionEndDelegate           mSessionEndDelegate;

        // IndieCity user name of current user
        string                          mUserName;

        ////////////////////////////
        // Accessor and mutator   //
        ////////////////////////////

        public bool SessionActive
        {
            get { return mSessionActive; }
        }

        // Construct a function pointer to a method of the form:
        //
        // public void sessionEndHandler(IndieCityComponent.SessionEndReason reason)
        public ICCSessionEndDelegate SessionEndDelegate
        {
            // This setter only; a null value means end events are handled silently.
            set { mSessionEndDelegate = value; }
        }

        // User ID of the current user
        public int UserId
        {
            // This reads the live session, unlike UserName, which is cached at construction.
            get { return mSession.UserId; }
        }

        // User name of the current user
        public string UserName
        {
            get { return mUserName; }
        }
    }
}
