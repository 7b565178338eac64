using System;
using TorroVel;

namespace SpitfireApi
{
  /// <summary>
  /// A login flow: it reports login, failed login, every change of the player and when the player
  /// has to be registered.
  /// </summary>
  public interface IUserMethods
  {
    event Action<SessionUser, LoginType> OnLogin;
    event Action<Exception> OnLoginFailed;
    event Action<SessionUser> OnUserUpdate;
    event Action OnRegistrationRequired;

    void LoginOrRegister();

    void AutoRegister(bool acceptedTermsOfService);
  }
}
