using System;
using System.Runtime.CompilerServices;

namespace Pritebex.Toolkit.Navigability
{
	/// <summary>Extension methods for navigation service.</summary>
	public static class NavigationServiceExtensions
	{
		/// <summary>
		/// Milliseconds for which NavigationRequestPost.Express posts a request again while its
		/// handler is not there yet.
		/// </summary>
		private const Int32 MAX_POST_NAVIGATION_TIME = 1000;

		/// <summary>Checks if navigation can be requested on the specified target URI.</summary>
		public static Boolean CanRequestNavigate(this INavigationService service, String target)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}

			// The string may be relative or absolute. A null or malformed target throws from the
			// Uri constructor.
			Uri uri = new Uri(target, UriKind.RelativeOrAbsolute);
			return service.CanRequestNavigate(uri);
		}

		/// <summary>Requests navigation to the specified target URI.</summary>
		/// <param name="service">The navigation service.</param>
		/// <param name="uri">The target URI to navigate.</param>
		public static void RequestNavigate(this INavigationService service, Uri uri)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}
			service.RequestNavigate(uri, null);
		}

		/// <summary>Requests navigation to the specified target URI.</summary>
		/// <param name="service">The navigation service.</param>
		/// <param name="uri">The target URI to navigate.</param>
		/// <param name="callback">The callback will be invoked after navigation processed.</param>
		public static void RequestNavigate(this INavigationService service, Uri uri, Action<NavigationResult> callback)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}
			service.RequestNavigate(uri, callback);
		}

		/// <summary>Requests navigation to the specified target URI.</summary>
		/// <param name="service">The navigation service.</param>
		public static void RequestNavigate(this INavigationService service, String target)
		{
			// The service null check happens only after the URI is built, so a bad target throws
			// first.
			Uri uri = new Uri(target, UriKind.RelativeOrAbsolute);
			RequestNavigate(service, uri, null);
		}

		/// <summary>Requests navigation to the specified target URI.</summary>
		/// <param name="service">The navigation service.</param>
		/// <param name="target">The target URI to navigate.</param>
		/// <param name="callback">The callback will be invoked after navigation processed.</param>
		public static void RequestNavigate(this INavigationService service, String target, Action<NavigationResult> callback)
		{
			Uri uri = new Uri(target, UriKind.RelativeOrAbsolute);
			RequestNavigate(service, uri, callback);
		}

		/// <summary>Requests navigation back on the specified request handler [name].</summary>
		/// <returns>True, if navigation back is usable. False, otherwise.</returns>
		public static Boolean RequestNavigateBackOnHandler(this INavigationConnector service, String handler)
		{
			if (service == null)
			{
				throw new ArgumentNullException("service");
			}

			// A null journal on the handler is not checked.
			IRequestHandler requestHandler = service.GetRequestHandler(handler);
			if (requestHandler != null)
			{
				IRequestNavigationJournal journal = requestHandler.Journal;
				if (journal.CanGoBack)
				{
					journal.GoBack();
					return true;
				}
			}
			return false;
		}

		/// <summary>Send or post navigation request on the specified target URI.</summary>
		public static void SendOrPostNavigate(this INavigationService service, String target)
		{
			SendOrPostNavigate(service, new Uri(target, UriKind.RelativeOrAbsolute), null);
		}

		/// <summary>Send or post navigation request on the specified target URI.</summary>
		public static void SendOrPostNavigate(this INavigationService service, Uri uri)
		{
			SendOrPostNavigate(service, uri, null);
		}

		/// <summary>Send or post navigation request on the specified target URI.</summary>
		public static void SendOrPostNavigate(this INavigationService service, String target, Action<NavigationResult> callback)
		{
			SendOrPostNavigate(service, new Uri(target, UriKind.RelativeOrAbsolute), callback);
		}

		/// <summary>Send or post navigation request on the specified target URI.</summary>
		public static void SendOrPostNavigate(this INavigationService service, Uri uri, Action<NavigationResult> callback)
		{
			// Only a failure with NavigationInvalidHandlerException, meaning the target handler is
			// not there yet, is queued again for later, and callback then runs on the retry path.
			// Success and other errors go to callback at once.
			RequestNavigate(service, uri, delegate(NavigationResult result)
			{
				if (result.Error is NavigationInvalidHandlerException)
				{
					NavigationRequestPost.Express(service, result.Context, callback, MAX_POST_NAVIGATION_TIME);
				}
				else if (callback != null)
				{
					callback(result);
				}
			});
		}
	}
}
