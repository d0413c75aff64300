/*
 * Keeps one shared logger that drops messages by priority, fills numbered placeholders, prefixes
 * the local time and hands the text to the ILogTarget given to Initialize. Initialize must run
 * first: it creates the three priority entries that IsFiltered reads, and it stores the target
 * that every log method writes to.
 */
using System;
using System.Collections.Generic;

namespace TELRELIN.Debug.Loggers
{
   public sealed class Logger
   {
      public enum Priority
      {
         Notice,
         Warning,
         Error
      }

      private ILogTarget LogTarget;

      private Logger()
      {
      }

      static readonly Logger instance = new Logger();

      public static Logger Instance
      {
         get
         {
            return instance;
         }
      }

      /// <summary>
      /// Maps each priority to true when its messages are suppressed. Initialize resets all three
      /// entries to false, so everything is logged until SetFilter is called.
      /// </summary>
      Dictionary<Priority, bool> priorities = new Dictionary<Priority, bool>();

      public void Initialize( ILogTarget logTarget )
      {
         priorities.Clear();

         priorities.Add( Priority.Notice, false );
         priorities.Add( Priority.Warning, false );
         priorities.Add( Priority.Error, false );

         LogTarget = logTarget;
      }

      public void SetFilter( Priority prio )
      {
         priorities[prio] = true;
      }

      public void UnsetFilter( Priority prio )
      {
         priorities[prio] = false;
      }

      /// <summary>
      /// The keys are copied into a list first so the dictionary is not written to while it is
      /// being enumerated.
      /// </summary>
      public void ClearFilter()
      {
         List<Priority> list = new List<Priority>();

         foreach( KeyValuePair<Priority, bool> pair in priorities )
         {
            list.Add( pair.Key );
         }

         for( int i = 0; i < list.Count; ++i )
         {
            priorities[list[i]] =  false;
         }
      }

      private bool IsFiltered( Priority prio )
      {
         return priorities[prio];
      }

      private string AddDateTime( string msg )
      {
         return DateTime.Now.ToString() + " " + msg;
      }

      public void Notice( string format, params object[] args )
      {
         if( IsFiltered( Priority.Notice ) )
         {
            return;
         }

         format= CreateFormat( format, args );

         format = AddDateTime( format );

         LogTarget.Notice( format );
      }

      public void Warning( string format, params object[] args )
      {
         if( IsFiltered( Priority.Warning ) )
         {
            return;
         }

         format= CreateFormat( format, args );

         format = AddDateTime( format );

         LogTarget.Warning( format );
      }

      public void Error( string format, params object[] args )
      {
         if( IsFiltered( Priority.Error ) )
         {
            return;
         }

         format= CreateFormat( format, args );

         format = AddDateTime( format );

         LogTarget.Error( format );
      }

      private string CreateFormat( string format, params object[] args )
      {
         for( int i = 0; i < args.Length; i++ ) format = format.Replace( "{" + i.ToString() + "}", Convert.ToString( args[i] ) );

         return format;
      }
   }
}
