/*
 * Static broadcast of string messages: Send invokes every subscribed handler and does nothing when
 * none are subscribed.
 */
namespace StandardUtility.MVVM
{
   public static class Messenger
   {
      public delegate void MessageReceivedDelegate(string message);

      public static event MessageReceivedDelegate MessageReceived;

      public static void Send(string message)
      {
         MessageReceived?.Invoke(message);
      }
   }
}
