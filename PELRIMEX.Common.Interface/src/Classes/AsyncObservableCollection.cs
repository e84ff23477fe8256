/*
 * Lets an ObservableCollection notify each subscriber on the thread that subscriber needs. The
 * event accessors are overridden so that subscribers are stored in private fields rather than in
 * the base class. When the base class reports a change, the On... overrides go through those
 * subscribers one at a time. A handler whose target is a DispatcherObject and cannot be accessed
 * from the current thread is wrapped and passed to ServiceMain.Invoke. Any other handler is called
 * directly on the raising thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Classes
{
    //This class allows updates to observable collections from non-ui threads
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        #region Members

        /// <summary>
        /// Holds every subscriber added through the overridden CollectionChanged accessors, and
        /// OnCollectionChanged reads only this field.
        /// </summary>
        private event NotifyCollectionChangedEventHandler _objCollectionChangedEvent;
        /// <summary>
        /// Holds every subscriber added through the overridden PropertyChanged accessors, and
        /// OnPropertyChanged reads only this field.
        /// </summary>
        private event PropertyChangedEventHandler _objPropertyChangedEvent;

        #endregion Members

        #region Events

        //externally raised event for changes to the list
        public override event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { _objCollectionChangedEvent += value; }
            remove { _objCollectionChangedEvent -= value; }
        }

        //externally raised event for changes to the item properties in the list
        protected override event PropertyChangedEventHandler PropertyChanged
        {
            add { _objPropertyChangedEvent += value; }
            remove { _objPropertyChangedEvent -= value; }
        }

        #endregion Events

        #region Constructors

        public AsyncObservableCollection() : base()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {
        }

        #endregion Constructors
        
        #region Private Methods

        /// <summary>
        /// Runs after each add, remove, move, replace or clear the base class performs. It returns
        /// early when there are no subscribers, because GetInvocationList cannot be called on a
        /// null delegate. The list is split into single handlers so that each one can be routed on
        /// its own.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (_objCollectionChangedEvent == null) return;

            Delegate[] objDelegates = _objCollectionChangedEvent.GetInvocationList();

            for (int i = 0; i < objDelegates.Length; i++)
            {
            	VoidDelegate objDelegateAction = null;
            	NotifyCollectionChangedEventHandler objHandler = (NotifyCollectionChangedEventHandler) objDelegates[i];
            	DispatcherObject objDispatcherObject = objHandler.Target as DispatcherObject;

            	// Handlers whose target is not a DispatcherObject, including static methods whose
            	// Target is null, are never marshalled and always run inline.
            	if (objDispatcherObject != null && !objDispatcherObject.CheckAccess())
            	{
            		if (objDelegateAction == null)
            		{
            			// The lambda captures this iteration's handler and the shared args, so
            			// each queued call reaches exactly one subscriber.
            			objDelegateAction = () => objHandler(this, args);
            		}

            		ServiceMain.Invoke(objDelegateAction);
            	}
            	else
            	{
            		objHandler(this, args);
            	}
            }
        }

        /// <summary>
        /// Routes the base class's property notifications, such as the ones for Count and the
        /// indexer, the same way OnCollectionChanged routes collection changes.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (_objPropertyChangedEvent == null) return;

            Delegate[] objDelegates = _objPropertyChangedEvent.GetInvocationList();

            for (int i = 0; i < objDelegates.Length; i++)
            {
                VoidDelegate objDelegateAction = null;
                PropertyChangedEventHandler objHandler = (PropertyChangedEventHandler) objDelegates[i];
                DispatcherObject objDispatcherObject = objHandler.Target as DispatcherObject;

                if (objDispatcherObject != null && !objDispatcherObject.CheckAccess())
                {
                    if (objDelegateAction == null)
                    {
                        objDelegateAction = () => objHandler(this, args);
                    }

                    ServiceMain.Invoke(objDelegateAction);
                }
                else
                {
                    objHandler(this, args);
                }
            }
        }

        #endregion Private Methods
    }
}
