/*
 * Builds and checks SHA1 signatures over a token, a timestamp and a nonce by sorting the three
 * strings, joining them, hashing the result and lowering it. GetSignature makes fresh values, the
 * query methods format them, and CheckSignature repeats the same steps on received values.
 */
using System;
using System.Linq;

using System.Web.Security;

namespace GARDENOR.MVC.Utility
{
    public class SingatureUtil
    {
        /// <summary>
        /// 接口出入验证
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static ModSign GetSignature(string token)
        {
            ModSign model = new ModSign();
            // The timestamp is DateTime.Now.Ticks as a decimal string, and the nonce comes from
            // Util.Rand.Next(5).
            model.timestamp = DateTime.Now.Ticks.ToString();
            model.nonce = Util.Rand.Next(5).ToString();
            string[] ArrTmp = { token, model.timestamp, model.nonce };
            // Sorting makes the joined text independent of argument order. CheckSignature sorts
            // the same way, so both sides hash identical text.
            Array.Sort(ArrTmp);     //字典排序
            string tmpStr = string.Join("", ArrTmp);
            //加密
            tmpStr = FormsAuthentication.HashPasswordForStoringInConfigFile(tmpStr, "SHA1");
            // The hash helper returns uppercase hex. Lowering it gives the form that
            // CheckSignature compares against.
            tmpStr = tmpStr.ToLower();
            model.signature = tmpStr;
            return model;
        }

        public class ModSign 
        {
            //token加密字符串
            public string signature;
            //时间戳
            public string timestamp;
            //随机数
            public string nonce;
        }

        public ModSign MSign;
        public string SignatureQuery(string token)
        {
            MSign = GetSignature(token);
            return  "signature=" + MSign.signature +
                                "&timestamp=" + MSign.timestamp +
                                "&nonce=" + MSign.nonce;
        }

        public static string GetSignatureQuery(string token)
        {
            SingatureUtil util = new SingatureUtil();
            return util.SignatureQuery(token);
        }

        public static bool CheckSignature(string token, string signature, string timestamp, string nonce)
        {
            //排序
            string[] ArrTmp = { token, timestamp, nonce };
            Array.Sort(ArrTmp);     //字典排序
            string tmpStr = string.Join("", ArrTmp);
            //加密
            tmpStr = FormsAuthentication.HashPasswordForStoringInConfigFile(tmpStr, "SHA1");
            tmpStr = tmpStr.ToLower();

            // This is a case-sensitive comparison, so callers must send the lowercase hex form.
            if (tmpStr == signature)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
