/*
 * Runs the mobile login flow. DeviceLogin is called with the device and advertising ids, then
 * Login with _spitfire.Player; a failed device login raises a registration request instead.
 * UserMethodsMobile makes the requests and raises the events. UserMethods wraps it, forwards its
 * OnLogin, OnLoginFailed and OnRegistrationRequired events, and stores each user published through
 * OnUserUpdate as Player. AutoRegister creates a user from the device id and then logs in.
 */
using System;
using TorroVel;
using RSG;
using UnityEngine;

namespace SpitfireApi
{
  internal class UserMethodsMobile : IUserMethods
  {
    private readonly Spitfire _spitfire;
    private readonly UserRequests _userRequests;
    /// <summary>
    /// Set when device login fails. It stays set until a registration handler has actually run.
    /// </summary>
    private bool _registrationRequired;
    private bool _loginRetried;
    
    public event Action<SessionUser, LoginType> OnLogin;
    public event Action<Exception> OnLoginFailed;
    public event Action<SessionUser> OnUserUpdate;

    private event Action OnRegistrationRequiredEvent;

    // If registration has already been required, the callback should be immediately called
    public event Action OnRegistrationRequired
    {
      add
      {
        OnRegistrationRequiredEvent += value;
        if (_registrationRequired)
        {
          TryRaiseOnRegistrationRequired();
        }
      }
      remove
      {
        OnRegistrationRequiredEvent -= value;
      }
    }

    public UserMethodsMobile(Spitfire spitfire, UserRequests userRequests)
    {
      _spitfire = spitfire;
      _userRequests = userRequests;
    }

    public void LoginOrRegister()
    {
      DeviceLogin();
    }

    private void DeviceLogin()
    {
      Debug.Log("device login");
      Utils.Log("UserMethods", "Device login");
      string deviceId = _spitfire.Utils.GetDeviceId();
      string advertisingId = _spitfire.Utils.GetAdvertisingId();
      // A successful device login publishes its user through OnUserUpdate, while a failure marks
      // registration as required instead. Login is chained through Done after the Catch.
      _userRequests.DeviceLogin(deviceId, advertisingId)
        .Then(deviceUser => TriggerUserUpdate(deviceUser))
        .Then(deviceUser => Utils.Log("UserMethods", "Saving device player"))
        .Catch(loginError =>
        {
          _registrationRequired = true;
          TryRaiseOnRegistrationRequired();
        })
        .Done(deviceUser => Login());
    }

    private void Login()
    {
      Debug.Log("Login");
      Utils.Log("UserMethods", "Login");
      string advertisingId = _spitfire.Utils.GetAdvertisingId();
      _userRequests.Login(_spitfire.Player, advertisingId)
        .Catch(error =>
        {
          Utils.LogError("UserMethods", error);
          TriggerOnLoginFailed(error);
          // An unknown username or wrong password clears the payer flag and restarts from device
          // login, once until a login succeeds, so a server that keeps rejecting ends the retries.
          if (!_loginRetried && (TorroVel.Utils.IsServerError(new Error(error.Message), "unknown username") ||
              TorroVel.Utils.IsServerError(new Error(error.Message), "wrong password")))
          {
            _loginRetried = true;
            UpdateUserData(new SessionUser());
            DeviceLogin();
          }
          // Rethrown so the failed login does not go on to UpdateUserData and OnLogin.
          throw error;
        })
        .Then(loggedInUser => { _loginRetried = false; UpdateUserData(loggedInUser); })
        .Done(loggedInUser => TriggerOnLogin(loggedInUser, LoginType.Davinci));
    }

    /// <summary>
    /// Only the payer field is copied onto _spitfire.Player, which is then published. In the retry
    /// path, the new SessionUser supplies its default payer value.
    /// </summary>
    private void UpdateUserData(SessionUser user)
    {
      SessionUser player = _spitfire.Player;
      player.payer = user.payer;
      TriggerUserUpdate(player);
    }

    public void AutoRegister(bool acceptedTermsOfService)
    {
      Utils.Log("UserMethods", "Auto Register");
      string deviceId = _spitfire.Utils.GetDeviceId();
      // Registration errors are only logged. As in DeviceLogin, Login is chained through Done
      // after the Catch.
      _userRequests.AutoRegister(deviceId, acceptedTermsOfService)
        .Then(newUser => Utils.Log("UserMethods", "Saving auto register player"))
        .Then(newUser => TriggerUserUpdate(newUser)).Catch(
          (registrationError) =>
          {
            Debug.LogErrorFormat("Auto register error: {0}", registrationError);
          }).Done(newUser => Login());
    }

    private void TriggerOnLogin(SessionUser user, LoginType loginType)
    {
      if (OnLogin != null)
      {
        OnLogin(user, loginType);
      }
    }

    private void TriggerOnLoginFailed(Exception exception)
    {
      if (OnLoginFailed != null)
      {
        OnLoginFailed(exception);
      }
    }

    private void TriggerUserUpdate(SessionUser user)
    {
      if (OnUserUpdate != null)
      {
        OnUserUpdate(user);
      }
    }
    /// <summary>
    /// The flag is cleared only after a handler has run. With no subscribers it stays pending, and
    /// the add accessor raises it for the next one.
    /// </summary>
    private void TryRaiseOnRegistrationRequired()
    {
      if (OnRegistrationRequiredEvent != null)
      {
        OnRegistrationRequiredEvent();
        _registrationRequired = false;
      }
    }
  }

  public class UserMethods
  {
    public const string Tag = "UserMethods";
    private readonly Spitfire _spitfire;
    private readonly UserRequests _userRequests;
    private readonly IUserMethods _implementation;

    private const string PersistencePlayer = "player";

    public UserMethods(Spitfire spitfire, UserRequests userRequests, string facebookGamePageUrl)
    {
      _spitfire = spitfire;
      _userRequests = userRequests;
      // The mobile implementation is always used. Subscribing here means every user it publishes
      // is stored as Player.
      _implementation = new UserMethodsMobile(spitfire, userRequests);
      _implementation.OnUserUpdate += OnUserUpdate;
    }

    public event Action<SessionUser, LoginType> OnLogin
    {
      add { _implementation.OnLogin += value; }
      remove { _implementation.OnLogin -= value; }
    }

    public event Action<Exception> OnLoginFailed
    {
      add { _implementation.OnLoginFailed += value; }
      remove { _implementation.OnLoginFailed -= value; }
    }

    public event Action OnRegistrationRequired
    {
      add { _implementation.OnRegistrationRequired += value; }
      remove { _implementation.OnRegistrationRequired -= value; }
    }

    private void OnUserUpdate(SessionUser user)
    {
      Player = user;
    }

    /// <summary>
    /// When nothing is stored, reads fall back to a new SessionUser. The setter is private, and
    /// writes come only from OnUserUpdate and RegisterPushId.
    /// </summary>
    public SessionUser Player
    {
      get { return _spitfire.Persistence.Get<SessionUser>(PersistencePlayer, new SessionUser()); }
      private set { _spitfire.Persistence.Put(PersistencePlayer, value); }
    }

    public bool HasPlayer
    {
      // A userId of 0 counts as no player, which covers the empty SessionUser fallback.
      get { return Player != null && Player.userId != 0; }
    }

    public void LoginOrRegister()
    {
      _implementation.LoginOrRegister();
    }

    public void AutoRegister(bool acceptedTermsOfService = false)
    {
      _implementation.AutoRegister(acceptedTermsOfService);
    }

    public IPromise<SessionUser> RegisterPushId(string deviceToken, string firebaseToken)
    {
      SessionUser user = Player;
      user.deviceToken = deviceToken;
      user.firebaseToken = firebaseToken;
      // The tokens are set on the user read from Player, but Player is written back only after the
      // request resolves. The promise resolves with that user.
      return _userRequests.RegisterPushId(user)
        .Then(response =>
        {
          Player = user;
          return user;
        });
    }

    /// <summary>
    /// The Firebase token is sent as both the device token and the Firebase token.
    /// </summary>
    public IPromise<SessionUser> RegisterPushId(string firebaseToken)
    {
      return RegisterPushId(firebaseToken, firebaseToken);
    }
  }
}
