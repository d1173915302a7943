/*
 * Reads details about the visitor of the current request: the client address and where it came
 * from, the raw user-agent text, and operating system and browser names derived from it. Every
 * method reads System.Web.HttpContext.Current except GetOSVersion, which works on any string
 * passed in. GetOSName feeds GetUserAgent into GetOSVersion, and GetBrowserName checks the user
 * agent before it falls back to the framework's browser capabilities.
 */
using System;
using System.Linq;

namespace GARDENOR.MVC.Utility
{
    public class LoginDetails
    {
        /// <summary>
        /// Plain holder that pairs the address text with a label naming the server variable or
        /// property that supplied it.
        /// </summary>
        public class UserLoginIpInfo
        {
            private string _IP;
            public string ip
            {
                get { return _IP; }
                set { _IP = value; }
            }
            private string _IP_TYPE;
            public string ip_type
            {
                get { return _IP_TYPE; }
                set { _IP_TYPE = value; }
            }
        }

        /// <summary>
        /// Tries three sources in order and stops at the first non-empty one: the
        /// HTTP_X_FORWARDED_FOR header, then REMOTE_ADDR, then Request.UserHostAddress. The header
        /// is returned as its raw text, so it can hold several comma-separated addresses.
        /// </summary>
        public static UserLoginIpInfo GetUserLoginIpInfo()
        {
            UserLoginIpInfo ipInfo = new UserLoginIpInfo();
            string _type = "";
            string _ip = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (string.IsNullOrEmpty(_ip))
            {
                _ip = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];

                if (string.IsNullOrEmpty(_ip))
                {
                    _ip = System.Web.HttpContext.Current.Request.UserHostAddress;
                    // This label is set even when UserHostAddress is itself null or empty, so
                    // ip_type is never empty while ip may be.
                    _type = "UserHostAddress";
                }
                else
                {
                    _type = "REMOTE_ADDR";
                }
            }
            else
            {
                _type = "HTTP_X_FORWARDED_FOR";
            }

            ipInfo.ip = _ip;
            ipInfo.ip_type = _type;
            return ipInfo;
        }


        /// <summary>
        /// 获取请求特征码
        /// </summary>
        /// <returns></returns>
        public static string GetUserAgent()
        {
            string userAgent = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_USER_AGENT"];
            return userAgent;
        }

        /// <summary>
        /// 获取访客操作系统名字
        /// </summary>
        /// <returns></returns>
        public static string GetOSName()
        {
            string ret = GetOSVersion(GetUserAgent());
            return ret;
        }

        /// <summary>
        /// 获取访客浏览器名字
        /// </summary>
        /// <returns></returns>
        public static string GetBrowserName()
        {
            string returnBrowserVersion = "";

            // A null user agent is treated as empty, so this check fails and the capabilities path
            // is taken.
            if ((GetUserAgent() ?? "").IndexOf("MicroMessenger") != -1)
            {
                returnBrowserVersion = "MicroMessenger";
            }
            else
            {
                System.Web.HttpBrowserCapabilities bc = System.Web.HttpContext.Current.Request.Browser;
                // Name and version are joined with no separator, e.g. "Chrome" and "120.0" give
                // "Chrome120.0".
                returnBrowserVersion = bc.Browser + bc.Version;
            }
            return returnBrowserVersion;
        }


        /// <summary>
        /// 获取操作系统名字
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        public static string GetOSVersion(string userAgent)
        {
            // Default result, returned for a null argument or when no test below matches.
            string returnOSVersion = "未知";
            if (userAgent == null) return returnOSVersion;
            // The first match wins, so the order matters: "NT 5.2" and "NT 5.1" must come before
            // "NT 5", which would match both. Contains is case-sensitive.
            if (userAgent.Contains("NT 10"))
            {
                returnOSVersion = "Windows 10";
            }
            else if (userAgent.Contains("NT 6.2"))
            {
                returnOSVersion = "Windows 8";
            }
            else if (userAgent.Contains("NT 6.1"))
            {
                returnOSVersion = "Windows 7";
            }
            else if (userAgent.Contains("NT 6.0"))
            {
                returnOSVersion = "Windows Vista/Server 2008";
            }
            else if (userAgent.Contains("NT 5.2"))
            {
                returnOSVersion = "Windows Server 2003";
            }
            else if (userAgent.Contains("NT 5.1"))
            {
                returnOSVersion = "Windows XP";
            }
            else if (userAgent.Contains("NT 5"))
            {
                returnOSVersion = "Windows 2000";
            }
            else if (userAgent.Contains("NT 4"))
            {
                returnOSVersion = "Windows NT4";
            }
            else if ((userAgent.Contains("Me")) && (!userAgent.Contains("MicroMessenger")))
            {
                // Reached only when "Me" appears without "MicroMessenger", which itself contains
                // "Me" and would otherwise land here.
                returnOSVersion = "Windows Me";
            }
            else if (userAgent.Contains("Windows 98") || userAgent.Contains("Win98"))
            {
                returnOSVersion = "Windows 98";
            }
            else if (userAgent.Contains("Windows 95") || userAgent.Contains("Win95"))
            {
                returnOSVersion = "Windows 95";
            }
            else if (userAgent.Contains("Mac"))
            {
                returnOSVersion = "Mac";
            }
            else if (userAgent.Contains("Unix"))
            {
                returnOSVersion = "UNIX";
            }
            else if (userAgent.Contains("Linux"))
            {
                returnOSVersion = "Linux";
            }
            else if (userAgent.Contains("SunOS"))
            {
                returnOSVersion = "SunOS";
            }
            return returnOSVersion;
        }

    }
}
