/*
 * Provides a lazily created singleton MonoBehaviour manager whose modules are configured before
 * use: CreateModule records identifier-to-type pairs and SetBackendData stores per-module
 * key/value data, both meant to run before Init. Init registers the manager with
 * NativeMessageHandler, builds one connector per configured module from PluginRegistry templates
 * or a dummy fallback, calls Create on each and then Init on every active one. Delegates are kept
 * per module identifier with a shared default list used when no identifier is given. Dispose tears
 * all of this down and destroys the hosting GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace miberen 
{
	public abstract class AbstractManager<ManagerType, ConnectorType, DelegateType>
		: MonoBehaviour, IManager, INativeMessageReceiver
		where ManagerType : MonoBehaviour, IManager, INativeMessageReceiver
        where ConnectorType : AbstractBackendConnector
	{
        protected bool IsInitialized { get; private set; }
		/// <summary>
		/// Static field of a generic class, so each closed manager type gets its own singleton
		/// slot.
		/// </summary>
		private static ManagerType mInstance = null;

        /// <summary>
        /// Module identifier to that module's key/value settings, filled by SetBackendData before
        /// Init.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> mBackendData;
        /// <summary>
        /// Module identifier to module type; the only input Init uses to build connectors.
        /// </summary>
        private Dictionary<string, string> mConfiguredModules;
        /// <summary>
        /// Connectors that passed Create, or the dummy connectors that replaced failed ones, keyed
        /// by module identifier.
        /// </summary>
        private Dictionary<string, ConnectorType> mActiveModules;
        private Dictionary<string, List<DelegateType>> mDelegates;
        private List<DelegateType> mDefaultDelegates;
        /// <summary>
        /// Stays 0 until Init registers the receiver; Dispose only unregisters a positive
        /// identifier.
        /// </summary>
        private int mReceiverIdentifier;

		protected AbstractManager()
		{
			IsInitialized = false;
			mDelegates = new Dictionary<string, List<DelegateType>>();
			mBackendData = new Dictionary<string, Dictionary<string, string>>();
			mConfiguredModules = new Dictionary<string, string>();
			mActiveModules = new Dictionary<string, ConnectorType>();
			mDefaultDelegates = new List<DelegateType>();
			mReceiverIdentifier = 0;
		}

		abstract protected ConnectorType CreateDummyConnector(string moduleIdentifier);
		
        public static ManagerType Instance
		{
			get
			{
                if (mInstance == null)
                {
                    CreateInstance();
                }

                return mInstance;
			}
		}

        /// <summary>
        /// Dispose destroys the GameObject; clearing mInstance makes the next Instance access build
        /// a fresh manager.
        /// </summary>
        public static void DestroyInstance()
        {
            if (mInstance != null)
            {
                mInstance.Dispose();
                mInstance = null;
            }
        }

        /// <summary>
        /// The GameObject is named "Namespace::Name" of the concrete manager type and survives
        /// scene loads via DontDestroyOnLoad.
        /// </summary>
        private static void CreateInstance()
        {
            if (mInstance == null)
            {
                Type managerType = typeof(ManagerType);
                GameObject managerObject = new GameObject(managerType.Namespace + "::" + managerType.Name);
                mInstance = managerObject.AddComponent<ManagerType>();
                DontDestroyOnLoad(managerObject);

                Type pluginConfigurationClass = typeof(GeneratedPluginConfigurations);
                if (pluginConfigurationClass != null)
                {
                    // Looks for a public static parameterless method named after the manager, e.g.
                    // a type FooManager maps to "readFooManagerConfiguration"; mInstance is
                    // already set, so that method can use Instance without recursing into
                    // creation.
                    MethodInfo configurationMethod = pluginConfigurationClass.GetMethod("read" + managerType.Name + "Configuration", new Type[0]);
                    if (configurationMethod != null)
                    {
                        configurationMethod.Invoke(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once; later calls do nothing until Dispose resets IsInitialized.
        /// </summary>
        virtual public void Init()
        {
            if (!IsInitialized)
            {
                // register native message receiver for module callbacks
                mReceiverIdentifier = NativeMessageHandler.RegisterMessageReceiver(this);

                // create and initialise backend connectors for each configured module
                // connectors of meta configuration modules are put to the end of the initialisation queue
                // so that meta modules get initialised after the modules they depend on
                List<ConnectorType> initialisationOrder = new List<ConnectorType>();
                // Non-meta connectors are inserted at the front and "metaconfig" ones appended,
                // e.g. configured A, M (metaconfig), B gives [A,M], then [B,A,M], so meta modules
                // are created last.
                foreach (KeyValuePair<string, string> moduleEntry in mConfiguredModules)
                {
                    string moduleIdentifier = moduleEntry.Key;
                    string moduleType = moduleEntry.Value;
                    
                    ConnectorType connector = null;
                    // Templates are looked up by the runtime type of the concrete manager and then
                    // keyed by module type.
                    Dictionary<string, ModuleDescriptor> templates = galrerel.PluginRegistry.GetModuleTemplates(this.GetType());
                    if (templates != null)
                    {
                        ModuleDescriptor moduleTemplate;
                        if (templates.TryGetValue(moduleType, out moduleTemplate))
                        {
                            // The "as" cast yields null when the factory returns null or another
                            // connector type, which triggers the dummy fallback below.
                            connector = moduleTemplate.FactoryFunc(moduleIdentifier, moduleType) as ConnectorType;
                        }
                    }

                    if (connector == null)
                    {
                        connector = CreateDummyConnector(moduleIdentifier);
                    }

                    // The "metaconfig" comparison is exact and case-sensitive on the connector's
                    // own ModuleType.
                    if (connector.ModuleType.Equals("metaconfig"))
                    {
                        initialisationOrder.Add(connector);
                    }
                    else
                    {
                        initialisationOrder.Insert(0, connector);
                    }
                }

                // With nothing configured, a single "DummyModule" is created so GetModule with no
                // identifier still finds exactly one module.
                if (initialisationOrder.Count == 0)
                {
                    string moduleIdentifier = "DummyModule";
                    ConnectorType connector = CreateDummyConnector(moduleIdentifier);
                    initialisationOrder.Insert(0, connector);
                }

                // create all backend connector
                foreach (ConnectorType connector in initialisationOrder)
                {
                    // if connector cannot be created, create dummy connector as fall back
                    if (!connector.Create())
                    {
                        // A failed Create is replaced by a dummy under the same identifier, and
                        // the failed connector is disposed after the dummy is registered.
                        ConnectorType dummyConnector = CreateDummyConnector(connector.ModuleIdentifier);
                        dummyConnector.Create();
                        mActiveModules.Add(dummyConnector.ModuleIdentifier, dummyConnector);

                        connector.Dispose();
                    }
                    else
                    {
                        mActiveModules.Add(connector.ModuleIdentifier, connector);
                    }
                }

                // init all backend connectors
                foreach (ConnectorType connector in mActiveModules.Values)
                {
                    // Runs only after every connector has gone through Create, so no connector is
                    // initialised before all of them exist.
                    connector.Init();
                }

                // From here SetBackendData is ignored and further Init calls are skipped.
                IsInitialized = true;
            }
        }

		/// <summary>
		/// Does not clear mInstance; DestroyInstance does that after calling this.
		/// </summary>
		virtual public void Dispose() 
        {
            if (mReceiverIdentifier > 0)
            {
                NativeMessageHandler.UnregisterMessageReceiver(mReceiverIdentifier);
            }

            foreach (AbstractBackendConnector connector in mActiveModules.Values)
            {
                connector.Dispose();
            }

			mActiveModules.Clear();
			mConfiguredModules.Clear();
            mDelegates.Clear();
            mDefaultDelegates.Clear();
            mBackendData.Clear();
            IsInitialized = false;

            // cleanup
            gameObject.name = String.Empty;
            // Destroy takes effect after the current update, so the object lingers briefly under
            // an empty name.
            Destroy(this.gameObject);
		}
        
        public void CreateModule(string moduleIdentifier, string moduleType)
        {
            CreateModule(moduleIdentifier, moduleType, galrerel.Platform.ALL);
        }

        public void CreateModule(string moduleIdentifier, string moduleType, galrerel.Platform platform)
        {
            // Only Platform.ALL or the platform reported by Framework.GetPlatform records the
            // module.
            if ((platform == galrerel.Platform.ALL) || (platform == galrerel.Framework.GetPlatform()))
            {
                // Remove then Add replaces an existing identifier's type; calls after Init leave
                // the active connectors unchanged.
                mConfiguredModules.Remove(moduleIdentifier);
                mConfiguredModules.Add(moduleIdentifier, moduleType);
            }
        }

        public void SetBackendData(string moduleIdentifier, string key, string value)
        {
            // Ignored after Init or when the key or identifier is null; a null value is stored as
            // is, and an existing key is overwritten.
            if (!IsInitialized && (key != null) && (moduleIdentifier != null))
            {
                Dictionary<string, string> moduleBackendData;
                if (!mBackendData.TryGetValue(moduleIdentifier, out moduleBackendData))
                {
                    moduleBackendData = new Dictionary<string, string>();
                    mBackendData.Add(moduleIdentifier, moduleBackendData);
                }

                moduleBackendData.Remove(key);
                moduleBackendData.Add(key, value);
            }
        }
        
        public void SetBackendData(string moduleIdentifier, string key, string value, galrerel.Platform platform)
        {
            if ((platform == galrerel.Platform.ALL) || (galrerel.Framework.GetPlatform() == platform))
            {
                SetBackendData(moduleIdentifier, key, value);
            }
        }

        /// <summary>
        /// Returns the stored dictionary itself, so edits to it change the module's data; an
        /// unknown identifier gets a new empty dictionary that is not stored.
        /// </summary>
        public Dictionary<string, string> GetBackendData(string moduleIdentifier)
        {
            Dictionary<string, string> moduleBackendData;
            if (mBackendData.TryGetValue(moduleIdentifier, out moduleBackendData))
            {
                return moduleBackendData;
            }

            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Null, empty or unknown identifiers get the default list; the returned list is the live
        /// stored one.
        /// </summary>
        public List<DelegateType> GetDelegates(string moduleIdentifier)
        {
            if (!String.IsNullOrEmpty(moduleIdentifier) && mDelegates.ContainsKey(moduleIdentifier))
            {
                return mDelegates[moduleIdentifier];
            }

            return mDefaultDelegates;
        }

        /// <summary>
        /// Duplicates are skipped via List.Contains, so adding the same delegate twice keeps one
        /// entry.
        /// </summary>
        public void AddDelegate(DelegateType newDelegate, string moduleIdentifier = null)
        {
			if (newDelegate == null) {
				return;
			}
			
            if (String.IsNullOrEmpty(moduleIdentifier))
            {
                if (!mDefaultDelegates.Contains(newDelegate))
                {
                    mDefaultDelegates.Add(newDelegate);
                }
            }
            else
            {
                if (!mDelegates.ContainsKey(moduleIdentifier))
                {
                    List<DelegateType> delegates = new List<DelegateType>();
                    delegates.Add(newDelegate);
                    mDelegates.Add(moduleIdentifier, delegates);
                }
                else
                {
                    if (!mDelegates[moduleIdentifier].Contains(newDelegate))
                    {
                        mDelegates[moduleIdentifier].Add(newDelegate);
                    }
                }
            }
        }

        public void RemoveDelegate(DelegateType delegateToRemove, string moduleIdentifier = null)
        {
			if (delegateToRemove == null) {
				return;
			}
			
            if (String.IsNullOrEmpty(moduleIdentifier))
            {
                mDefaultDelegates.Remove(delegateToRemove);
            }
            else
            {
                List<DelegateType> delegates;
                if (mDelegates.TryGetValue(moduleIdentifier, out delegates))
                {
                    delegates.Remove(delegateToRemove);
                }
            }
        }

        /// <summary>
        /// Clears the list but keeps its key, so afterwards GetDelegates for that identifier
        /// returns an empty list, not the default delegates.
        /// </summary>
        public void RemoveDelegates(string moduleIdentifier = null)
        {
            if (String.IsNullOrEmpty(moduleIdentifier))
            {
                mDefaultDelegates.Clear();
            }
            else
            {
                if (mDelegates.ContainsKey(moduleIdentifier))
                {
                    mDelegates[moduleIdentifier].Clear();
                }
            }
        }

        /// <summary>
        /// Without an identifier there must be exactly one active module, else ArgumentException,
        /// e.g. "There are 2 modules registered..." or 0 before Init; an unknown identifier returns
        /// null.
        /// </summary>
        public ConnectorType GetModule(string moduleIdentifier)
        {
            if (String.IsNullOrEmpty(moduleIdentifier))
            {
                if (mActiveModules.Count != 1)
                {
                    throw new ArgumentException("There are " + mActiveModules.Count + " modules registered, but no module identifier has been provided");
                }

                foreach (ConnectorType connector in mActiveModules.Values)
                {
                    return connector;
                }

                return null;
            }
            else
            {
                ConnectorType connector = null;
                if (mActiveModules.TryGetValue(moduleIdentifier, out connector))
                {
                    return connector;
                }

                return null;
            }
        }
        
        /// <summary>
        /// Returns String.Empty for an unknown identifier, but a missing identifier can still throw
        /// through GetModule.
        /// </summary>
        public string GetModuleType(string moduleIdentifier)
        {
            ConnectorType connector = GetModule(moduleIdentifier);
            if (connector != null)
            {
                return connector.ModuleType;
            }

            return String.Empty;
        }
		
		/// <summary>
		/// A copy of the active identifiers, so changing it does not affect the manager.
		/// </summary>
		public List<string> GetModules()
		{
			List<string> list = new List<string>();
			foreach (string key in mActiveModules.Keys)
			{
				list.Add(key);
			}
			return list;
		}

        /// <summary>
        /// 0 before Init; module callbacks use this identifier to reach the manager.
        /// </summary>
        public int GetReceiverId()
        {
            return mReceiverIdentifier;
        }

        /// <summary>
        /// Receives messages NativeMessageHandler routes to the identifier registered in Init; the
        /// subclass dispatches them.
        /// </summary>
        abstract public void OnNativeMessageReceived(int callbackMethod, string moduleIdentifier, string[] messageArguments, byte[] binaryData);
    }
}
