// Stand-in for the Navigation library: the members the web site calls. The current navigation data
// is the current request's route values plus its query string; a refresh link is the address that
// the site's routes give that data, with what no route takes in the query string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.ModelBinding;
using System.Web.Routing;

namespace Navigation
{
    public class NavigationData
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public NavigationData()
        {
        }

        /// <summary>
        /// With current true the data starts as a copy of the current data.
        /// </summary>
        public NavigationData(bool current)
        {
            if (!current)
            {
                return;
            }
            var request = HttpContext.Current.Request;
            foreach (var item in request.RequestContext.RouteData.Values)
            {
                data[item.Key] = item.Value;
            }
            foreach (string key in request.QueryString)
            {
                if (key != null)
                {
                    data[key] = request.QueryString[key];
                }
            }
        }

        public object this[string key]
        {
            get { object value; return data.TryGetValue(key, out value) ? value : null; }
            set { data[key] = value; }
        }

        public void Add(string key, object value)
        {
            data[key] = value;
        }

        internal Dictionary<string, object> Data { get { return data; } }
    }

    public static class StateController
    {
        public static string GetRefreshLink(NavigationData data)
        {
            var requestContext = HttpContext.Current.Request.RequestContext;
            var path = RouteTable.Routes.GetVirtualPath(requestContext, new RouteValueDictionary(data.Data));
            if (path != null)
            {
                return path.VirtualPath;
            }
            var query = HttpUtility.ParseQueryString("");
            foreach (var item in data.Data)
            {
                query[item.Key] = System.Convert.ToString(item.Value, CultureInfo.InvariantCulture);
            }
            return requestContext.HttpContext.Request.Path + (query.Count > 0 ? "?" + query : "");
        }

        public static void Refresh(NavigationData data)
        {
            HttpContext.Current.Request.RequestContext.HttpContext.Response.Redirect(GetRefreshLink(data));
        }
    }

    /// <summary>
    /// Gives a data method's parameter the current navigation data item of its name, ignoring case.
    /// </summary>
    public class NavigationDataAttribute : Attribute, IValueProviderSource
    {
        public IValueProvider GetValueProvider(ModelBindingExecutionContext modelBindingExecutionContext)
        {
            return new NavigationDataValueProvider(new NavigationData(true).Data);
        }

        private class NavigationDataValueProvider : IValueProvider
        {
            private readonly Dictionary<string, object> data;

            public NavigationDataValueProvider(Dictionary<string, object> data)
            {
                this.data = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in data)
                {
                    this.data[item.Key] = item.Value;
                }
            }

            public bool ContainsPrefix(string prefix)
            {
                return data.ContainsKey(prefix);
            }

            public ValueProviderResult GetValue(string key)
            {
                object value;
                return data.TryGetValue(key, out value)
                    ? new ValueProviderResult(value, System.Convert.ToString(value, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture)
                    : null;
            }
        }
    }
}
