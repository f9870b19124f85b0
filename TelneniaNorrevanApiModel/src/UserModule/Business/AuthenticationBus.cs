using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using Telnenia.Norrevan.Api.Extension.SecurityModule;
using Telnenia.Norrevan.Api.Extension.ValidationModule;
using Telnenia.Norrevan.Api.Model.DataModule;
using Telnenia.Norrevan.Api.Model.ToolsModule;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;

namespace Telnenia.Norrevan.Api.Model.UserModule.Business
{
	public class AuthenticationBus
	{
		private readonly SystemRepository _repository = new SystemRepository();

		public string DoLogin(string login, string password, string app, string apiVersion)
		{
			Validation.ValidateApiVersion(apiVersion);
			Validation.EndIfInvalid();

			Validation.ValidateRequired("login", login);
			Validation.ValidateRequired("senha", password);
			
			Validation.EndIfInvalid();

			// The login is compared in lowercase, so only stored logins in lowercase can match.
			var user = _repository.List<User>().FirstOrDefault(y => y.Login == login.ToLower());
			// An unknown login and a wrong password give the same error code.
			if (user == null || UserBus.CreatePasswordHash(login, password) != user.Password) 
			{
				Validation.Add("GC_INVALID_LOGIN_OR_PASSWORD");
				Validation.EndIfInvalid();
			}

			// Role "public" may sign in only to the public webmap or shared layer apps. Every
			// other role may sign in only to other apps.
			if ((user.Role == "public") != (app == SessionApp.PUBLIC_WEBMAP || app == SessionApp.SHARED_LAYER))
			{
				Validation.Add("GC_USER_NOT_AUTHORIZED");
				Validation.EndIfInvalid();
			}

			if (!SessionApp.Contains(app))
			{
				Validation.Add("GC_INVALID_APP");
				Validation.EndIfInvalid();
			}

			// Clients get five days past Expires. A client expiring on the 10th can still log in
			// on the 15th and is refused from the 16th. Admin and sysman skip this check.
			if (user.Role != "admin" && user.Role != "sysman")
			{
				DateTime expires = user.Client.Expires;

				if (expires.AddDays(5) < DateTime.Today)
				{
					if (user.Role == "public")
					{
						Validation.Add("GC_CLIENT_UNAVAILABLE");
					}
					else
					{
						Validation.Add("GC_CLIENT_BLOCKED");
					}
					Validation.EndIfInvalid();
				}
			}

			// Admins are held to the same five-day grace only for mission and mobile.
			if (user.Role == "admin")
			{
				if (app == "mission" || app == "mobile")
				{
					DateTime expires = user.Client.Expires;

					if (expires.AddDays(5) < DateTime.Today)
					{
						Validation.Add("GC_CLIENT_BLOCKED");
						Validation.EndIfInvalid();
					}
				}
			}
			return CreateSession(user, app);
		}

		private string CreateSession(User user, string app)
		{
			// Signing in to web, desktop or mobile ends the user's other live sessions of those
			// three apps. Sessions of other apps stay open.
			if (app == SessionApp.WEB || app == SessionApp.DESKTOP || app == SessionApp.MOBILE)
			{
				var now = DateTime.Now;
				var sessions = _repository.List<Session>()
					.Where(y => y.UserLogin == user.Login.ToLower() && y.Expires > now);
				foreach (Session session in sessions)
				{
					if (session.App == SessionApp.WEB || session.App == SessionApp.DESKTOP || session.App == SessionApp.MOBILE)
					{
						session.Expires = now;
						_repository.Merge(session);
					}
					
				}
			}

			// A session lasts 12 hours. Ip is taken from X-Forwarded-For and is null when that
			// header is absent.
			Session newSession = new Session
			{
				Client = user.Client.Id,
				UserLogin = user.Login,
				Created = DateTime.Now,
				Expires = DateTime.Now.AddHours(12),
				SessionId = Guid.NewGuid().ToString(),
				Ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"],
				Details = HttpContext.Current.Request.UserAgent,
				App = app
			};

			_repository.Save(newSession, false);

			return newSession.SessionId;
		}

		public void DoLogoff(string session)
		{
			var now = DateTime.Now;
			// An unknown session id matches nothing and changes nothing.
			var sessions = _repository.List<Session>().Where(y => y.SessionId == session);
			foreach (Session sess in sessions)
			{
				sess.Expires = now;
			}
		}

		public void ForgotLogin(string email)
		{
			// The email is matched in lowercase. The mail is sent even when no user matches, with
			// an empty list.
			var users = _repository.List<User>().Where(y => y.Email == email.ToLower());
			var logins = new List<string>();
			foreach (User user in users)
			{
				logins.Add(user.Login);
			}

			EMailBus.SendRequestedUsersMail(email, logins);
		}

		public void ForgotPassword(string login)
		{
			// An unknown login sends no mail and tells the caller nothing.
			var user = _repository.List<User>().FirstOrDefault(y => y.Login == login.ToLower());
			if (user != null)
			{
				// Earlier requests of the user are marked expired, so only the newest code can
				// pass ValidateCode.
				var ongoings = _repository.List<ResetPasswordRequest>().Where(y => y.User.Login == login.ToLower());
				foreach (ResetPasswordRequest ongoing in ongoings)
				{
					ongoing.Expired = true;
					_repository.Merge(ongoing);
				}

				// The code is 20 characters from CryptoUtils and is valid for one day.
				var resetpassword = new ResetPasswordRequest
				{
					User = user,
					RequestDate = DateTime.Now,
					ExpiredDate = DateTime.Now.AddDays(1),
					Code = CryptoUtils.CreatePassword(20),
					Expired = false
				};

				_repository.Save(resetpassword, false);
				EMailBus.SendResetPasswordMail(user.Email, login, resetpassword.Code);
			}
		}

		public bool ValidateCode(string code)
		{
			// A code counts only when it is not marked expired and its ExpiredDate is still ahead.
			var reset = _repository.List<ResetPasswordRequest>().FirstOrDefault(x => x.Code == code && !x.Expired && x.ExpiredDate > DateTime.Now);

			return reset != null;
		}

		public bool ResetPassword(string code, string password)
		{
			var reset = _repository.List<ResetPasswordRequest>().FirstOrDefault(x => x.Code == code && !x.Expired && x.ExpiredDate > DateTime.Now);
			var result = false;

			if (reset != null && !reset.Expired)
			{
				reset.User.Password = UserBus.CreatePasswordHash(reset.User.Login, password);
				_repository.Merge(reset.User);

				// Expiring the request at once means a code resets the password a single time
				// only.
				reset.Expired = true;
				reset.ExpiredDate = DateTime.Now;
				_repository.Merge(reset);
				result = true;
			};

			return result;
		}
	}
}
