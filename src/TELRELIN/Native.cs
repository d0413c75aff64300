/*
 * Bridges game code to the Android activity behind the Unity player. Each call looks up the
 * UnityPlayer Java class, reads its static currentActivity and invokes a named Java method on it,
 * disposing both handles through nested using blocks so no JNI reference outlives the call.
 * Purchases, URL opening, sharing, billing and version queries are one-shot calls, while the
 * notification token is fetched by a coroutine that polls until Java reports a value. Some
 * arguments come from string entries in _GAMEDATA_ rather than from the caller.
 */
using System.Collections;
using UnityEngine;

namespace TELRELIN
{
   public class Native
   {
      /// <summary>
      /// All members are static, so an instance carries no state.
      /// </summary>
      public Native()
      {
      }

      /// <summary>
      /// These Java class and static field names must match the Unity Android player exactly,
      /// because a mismatch shows up only at run time as a Java exception.
      /// </summary>
      static readonly string UNITYPLAYERCLASS = "com.unity3d.player.UnityPlayer";
      static readonly string CURRENTACTIVITY = "currentActivity";

      public static AndroidJavaClass GetUnityPlayerActivity()
      {
         return new AndroidJavaClass( UNITYPLAYERCLASS );
      }

      public static AndroidJavaObject GetCurrentActivity( AndroidJavaClass UnityPlayerActivity )
      {
         return UnityPlayerActivity.GetStatic<AndroidJavaObject>( CURRENTACTIVITY );
      }

      //----------------------------------------
      /// <param name="tokens"></param>
      public static void AskToConfirm( string[] tokens )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               // The cast keeps the string array a single Java argument. Without it, C# would take
               // the string[] itself as the params object[] and pass each token as a separate
               // argument.
               currentActivity.Call( "tryToConsumePurchase", (object)tokens );
            }
         }
      }
      public static void AskToBuy( string pProductID, string pTarget, string pMethod )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               currentActivity.Call<bool>( "tryToStartPurchaseFlow", pProductID, pTarget, pMethod );
            }
         }
      }
      public static void RequestProduct( string pTarget, string pMethod )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               // The product list handed to Java is read from _GAMEDATA_ string entry 528, not
               // supplied by the caller. GetData can return null, as the coroutine below waits
               // for, and then reading pString here throws.
               string products = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData( 528 ).pString;
               currentActivity.Call( "RequestProduct", products, pTarget, pMethod );
            }
         }
      }
      //----------------------------------------
      /// <summary>
      /// 通知トークン値の取得
      /// </summary>
      /// <param name="component"></param>
      public static IEnumerator GetNotifyTokenCo( MonoBehaviour component, string method )
      {
         //通信してるか否かに係らず通知するようにする
         string token =GetNotifyToken();
         // A token Java already knows is reported at once and registration is skipped. The message
         // is "1, " + token + ",", so a token abc becomes "1, abc,".
         if( token != string.Empty )
         {
            component.SendMessage( method, "1, " + token + ",");
            yield break;
         }

         TELRELIN.GameData._STRINGDATA_ key;
         // Waits one frame per pass until game data entry 256 is available, because its string is
         // the key passed to RegisterNotifyToken.
         while( ( key = TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData( 256 ) ) == null )
         {
            yield return null;
         }

         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               currentActivity.Call( "RegisterNotifyToken", key.pString );
            }
         }
         // Polls GetNotifyToken once per frame, each poll opening and disposing its own Java
         // handles, until it returns a non-empty string. The coroutine keeps running as long as
         // Java supplies no token.
         while( string.Compare( token = GetNotifyToken(), string.Empty ) == 0 )
         {
            yield return null;
         }
         component.SendMessage( method, "1, " + token + ",");
      }
      static string GetNotifyToken()
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               return currentActivity.Call<string>( "GetNotifyToken" );
            }
         }
      }
      //----------------------------------------
      /// <summary>
      /// URLを開く
      /// </summary>
      ///<param name="url">対象URL</param>
      /// <param name="pTarget">対象オブジェクト名</param>
      /// <param name="pMethod">メソッド</param>
      public static void OpenUrl( string url, string pTarget, string pMethod, string pReceive )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               currentActivity.Call( "OpenUrl", url, pTarget, pMethod, pReceive );
            }
         }
      }
      //----------------------------------------
      /// <summary>
      /// MyCard
      /// </summary>
      public static void MyCardInAppBilling( string userID, string gameID, string ex, string facID, string key )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               currentActivity.Call( "MyCardInAppBilling", userID, gameID, ex, facID, key );
            }
         }
      }
      //----------------------------------------
      /// <summary>
      /// FaceBook タイムライン投稿
      /// </summary>
      public static void FacebookShare( string target, string method, string msg, string name, string caption, string link, string icon )
      {
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               currentActivity.Call( "FacebookShare", target, method, msg, name, caption, link, icon );
            }
         }
      }
      //----------------------------------------
      /// <summary>
      /// ゲームURL
      /// </summary>
      /// <returns></returns>
      public static string GetExecutableURL()
      {
         // Needs no Java call: the URL is _GAMEDATA_ string entry 248, and reading pString throws
         // if GetData returns null.
         return TELRELIN.GameData._GAMEDATA_<uint, TELRELIN.GameData._STRINGDATA_>.GetData( 248 ).pString;
      }
      //----------------------------------------
      /// <summary>
      /// バージョン情報
      /// </summary>
      /// <returns></returns>
      public static string GetVersionName()
      {
         string result = string.Empty;
         using( AndroidJavaClass UnityPlayerActivity = GetUnityPlayerActivity() )
         {
            using( AndroidJavaObject currentActivity = GetCurrentActivity( UnityPlayerActivity ) )
            {
               result = currentActivity.Call<string>( "GetVersionName" );
            }
         }
         // The Java result is prefixed, so "1.0.3" from GetVersionName is returned as "Ver.1.0.3".
         return "Ver." + result;
      }
      //----------------------------------------
   }
}
