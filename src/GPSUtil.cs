/*
 * Computes the great-circle distance in kilometres between two latitude/longitude points given in
 * degrees, using the haversine formula on a sphere of radius EARTH_RADIUS, and rounds it to four
 * decimal places; SzToBj applies it to one fixed pair of points.
 */
using System;

namespace GARDENOR.MVC.Utility
{
    public class GPSUtil
    {
        private const double EARTH_RADIUS = 6378.137;
        private static double rad(double d)
        {

            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// 计算两点位置的距离，返回距离 以公里为单位
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lng1"></param>
        /// <param name="lat2"></param>
        /// <param name="lng2"></param>
        /// <returns></returns>
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {

            double radLat1 = rad(lat1);
            double radLat2 = rad(lat2);
            double a = radLat1 - radLat2;
            double b = rad(lng1) - rad(lng2);

            // Central angle in radians, 2·asin(sqrt(sin²(Δlat/2) + cos lat1·cos
            // lat2·sin²(Δlng/2))); identical points give 0.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));

            result = result * EARTH_RADIUS;

            // Rounds to 0.0001 km, e.g. 12.34567 becomes 123456.7, then 123457, then 12.3457.
            result = Math.Round(result * 10000) / 10000;

            return result;

        }

        /// <summary>
        /// 深圳到北京
        /// </summary>
        /// <returns></returns>
        public static double SzToBj()
        {
            return GetDistance(22.61667, 114.06667, 39.91667, 116.41667);
        }
    }
}
