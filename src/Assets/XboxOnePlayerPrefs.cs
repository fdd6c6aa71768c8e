/*
 * Keeps game preferences in memory behind a static, PlayerPrefs-style API that splits keys between
 * two stores. Keys that IsLongTermStorage recognises are routed through switch statements into the
 * fields and perk arrays of one XBStorageRW instance, which Save turns into bytes and Load fills
 * from bytes. Every other key goes into one of three per-type dictionaries that are never
 * serialized, and strings always use their dictionary. SetInt and SetFloat try the long-term
 * setter first and fall back to a dictionary when it returns -1. The getters ask IsLongTermStorage
 * before choosing a store, and Init or ClearLongTerm replace the storage instance, so either one
 * called after Load drops the loaded values.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets;

namespace Assets
{
    public static class XboxOnePlayerPrefs
    {
        /// <summary>
        /// Strings have no long-term slot, so everything passed to SetString lives only here: it is
        /// emptied by ClearShortTerm and never appears in the bytes from Save.
        /// </summary>
        static Dictionary<string, string> m_StringsDict = new Dictionary<string, string>();

        /// <summary>
        /// Holds ints only for keys IsLongTermStorage rejects; GetInt never reads this dictionary
        /// for a long-term key, even if an entry exists there.
        /// </summary>
        static Dictionary<string, int> m_IntsDict = new Dictionary<string, int>();

        static Dictionary<string, float> m_FloatsDict = new Dictionary<string, float>();

		/// <summary>
		/// The long-term store. The storage setters and getters read and write its fields by key,
		/// and Save and Load serialize it. ClearLongTerm swaps in a fresh instance.
		/// </summary>
		private static XBStorageRW xbs = new XBStorageRW();
        /// <summary>
        /// Cached component, looked up lazily in ClearLongTerm; it stays null until a GameObject
        /// named XboxLiveServices carrying this component exists.
        /// </summary>
        private static XBLiveServices xbl = null;

        /// <summary>
        /// Resets both stores: it replaces the dictionaries, replaces the storage object, and
        /// clears the live-services inventory if that component can be found.
        /// </summary>
        public static void Init()
        {
            ClearShortTerm();
            ClearLongTerm();
        }

        public static void ClearShortTerm()
        {
            // Assigns new dictionaries rather than emptying the old ones; long-term values held in
            // xbs are not touched here.
            m_StringsDict = new Dictionary<string, string>();
            m_IntsDict = new Dictionary<string, int>();
            m_FloatsDict = new Dictionary<string, float>();
        }

        //Should a savegame have been written before,
        //We clear all long term variables
        public static void ClearLongTerm()
        {
            // The new instance holds whatever its constructor sets, which discards earlier
            // long-term Set calls and any data passed to Load.
            xbs = new XBStorageRW();

            //As part of the above ClearLongTerm functions,
            //we also clear the inventory held by the LiveServices script
            if (xbl == null)
            {
                // The search by name runs on each call until it succeeds, and the component is
                // cached after that. If the object or component is missing, xbl stays null, no
                // inventory is cleared, and the lookup is tried again next time.
                GameObject go = GameObject.Find ("XboxLiveServices");
                if (go != null)
                {
                    xbl = go.GetComponent<XBLiveServices>();
                    if (Debug.isDebugBuild)  Debug.Log("XboxOnePlayerPrefs.cs :: Serialize() - Found the XboxLiveServices Script");
                }
            }
            // Runs on every call once the component is cached, so each long-term clear also clears
            // the inventory.
            if (xbl != null)
                xbl.ClearInventory();
        }

        //This code serializes a XBStorageRW set of variables
        //into an array of bytes
        public static byte[] Save()
        {
            // Only the long-term store goes into the bytes; values held in the three dictionaries
            // are not part of a save.
            return xbs.Serialize();
        }

        //This code deserializes a byte array
        //into a XBStorageRW class instance
        public static void Load(byte[] data)
        {
			if (Debug.isDebugBuild) Debug.Log("About to deserialize() the saved game!");

            // Fills the current xbs instance, so Load has to come after Init or ClearLongTerm,
            // because either one replaces that instance and loses what was loaded.
            xbs.Desserialize(data);

			if (Debug.isDebugBuild) Debug.Log("Saved game Deserialized() and option set.");
        }

        // key I/O
        public static void DeleteKey(string key)
        {
            // Only the short-term dictionaries are touched, so deleting a long-term key leaves its
            // value in xbs, and GetInt or GetFloat still return it. A key found in several
            // dictionaries is removed from each. A null key makes ContainsKey throw
            // ArgumentNullException.
            if (m_StringsDict.ContainsKey(key))
                m_StringsDict.Remove(key);
            if (m_IntsDict.ContainsKey(key))
                m_IntsDict.Remove(key);
            if (m_FloatsDict.ContainsKey(key))
                m_FloatsDict.Remove(key);
        }

        // Strings
        public static void SetString (string a_Key, string a_Value)
        {
			// Indexer assignment adds or overwrites, so repeated sets keep the last value. A null
			// key throws ArgumentNullException.
			m_StringsDict[a_Key] = a_Value;
        }

        /// <summary>
        /// A call that passes only a key binds to this overload rather than to the one with an
        /// optional parameter. It forwards string.Empty as the default.
        /// </summary>
        public static string GetString (string a_Key )
        {
			return GetString( a_Key, string.Empty );
        }

        public static string GetString (string a_Key, string a_DefaultValue = "")
        {
            // A missing key returns the caller's default without adding an entry.
            if (m_StringsDict.ContainsKey(a_Key))
                return m_StringsDict[a_Key];
            return a_DefaultValue;
        }

        // Ints
        public static void SetInt(string a_Key, int a_Value)
        {
            // SetIntStorage returns -1 for keys it does not store, and that sends the value to the
            // dictionary. For handled keys it returns the stored value, so SetInt("story.txt", -1)
            // writes -1 to xbs.story and then also to m_IntsDict; GetInt still reads xbs for that
            // key.
            int result = SetIntStorage(a_Key, a_Value);
            if (result == -1)
            {
				if (Debug.isDebugBuild) Debug.Log("Setting short term storage for: " + a_Key + " to: " + a_Value);
                m_IntsDict[a_Key] = a_Value;
            }
        }

        /// <summary>
        /// Uses the same routing as the two-argument overload, which it calls with default 0 for
        /// short-term keys.
        /// </summary>
        public static int GetInt(string a_Key)
        {
            if (!IsLongTermStorage(a_Key))
            {
                return GetInt(a_Key, 0);
            }
            else
            {
                return GetIntStorage(a_Key);
            }
        }

        public static int GetInt(string a_Key, int a_DefaultValue = 0)
        {
            // A long-term key never uses a_DefaultValue. The four float keys pass this check, but
            // GetIntStorage has no case for them, so GetInt("brightness.txt", 7) returns -1.
            if (!IsLongTermStorage(a_Key))
            {
                if (m_IntsDict.ContainsKey(a_Key))
                    return m_IntsDict[a_Key];
                return a_DefaultValue;
            }
            else
            {
                return GetIntStorage(a_Key);
            }
        }

        // Floats
        public static void SetFloat(string a_Key, float a_Value)
        {
            // SetFloatStorage matches only the four float keys and returns -1.0f for everything
            // else. Long-term int keys therefore land in m_FloatsDict, yet GetFloat on them
            // returns -1.0f from GetFloatStorage. The exact comparison works because -1.0f is
            // exactly representable, and setting a float key to -1.0f also writes it to the
            // dictionary.
            float result = SetFloatStorage(a_Key, a_Value);
            if (result == -1.0f)
                m_FloatsDict[a_Key] = a_Value;
        }

        /// <summary>
        /// Uses the same routing as the two-argument overload, which it calls with default 0.0f for
        /// short-term keys.
        /// </summary>
        public static float GetFloat(string a_Key)
        {
            if (!IsLongTermStorage(a_Key))
            {
                return GetFloat(a_Key, 0.0f);
            }
            else
            {
                return GetFloatStorage(a_Key);
            }
        }

        public static float GetFloat(string a_Key, float a_DefaultValue = 0.0f)
        {
            // The default is ignored for long-term keys. GetFloatStorage returns -1.0f for the int
            // keys, so GetFloat("story.txt", 0.5f) gives -1.0f.
            if (!IsLongTermStorage(a_Key))
            {
                if (m_FloatsDict.ContainsKey(a_Key))
                    return m_FloatsDict[a_Key];
                return a_DefaultValue;
            }
            else
            {
                return GetFloatStorage(a_Key);
            }
        }

        //We test to see whether a said Key should be
        //stored to long or short term memory
        public static bool IsLongTermStorage(string name)
        {
            // An exact, case-sensitive match against a fixed list, where stacked labels fall
            // through to one return true. Int and float keys share the list, so true does not say
            // which storage getter has a case for the key. A null name matches no label and
            // returns false. A new long-term key needs a label here plus cases in the matching
            // setter and getter.
            switch (name)
            {
                case "ambientAudio.txt":
                case "defaultRegion.txt":
                case "allowPause.txt":
                case "defaultControls.txt":
                case "story.txt":
                case "sk.txt":
                case "fl.txt":
                case "lp.txt":
                case "defaultCharacter.txt":
                case "vibration.txt":

                // turnSensitivity, brightness, globalAudio and voiceAudio are the float keys;
                // every other label here is handled by the int storage methods.
                case "turnSensitivity.txt":

                case "brightness.txt":

                case "globalAudio.txt":
                case "voiceAudio.txt":
                case "controlsScreen.txt":
                
                case "lydiaXP.txt":
                case "kaneXP.txt":
                case "ivyXP.txt":
                case "harryXP.txt":
                case "hankXP.txt":
                case "elenaXP.txt":
               
                // Perk keys are a letter for each perk array followed by an index from 0 to 4; the
                // s keys map to hankPerks in both the setter and the getter.
                case "l0": case "l1": case "l2": case "l3": case "l4":
                case "k0": case "k1": case "k2": case "k3": case "k4":
                case "i0": case "i1": case "i2": case "i3": case "i4":
                case "h0": case "h1": case "h2": case "h3": case "h4":
                case "s0": case "s1": case "s2": case "s3": case "s4":
                case "e0": case "e1": case "e2": case "e3": case "e4":

                    return true;
            }
            return false;
        }

        //We try to set the Integers
        //into the storage class instance
        public static int SetIntStorage(string name, int value)
        {
            // Rejecting short-term keys first keeps -1 as the signal SetInt uses to fall back to
            // its dictionary.
            if (!IsLongTermStorage(name))
				return -1;

            // Each case writes one xbs field and returns what was stored, which equals value.
            // Float keys pass the guard but reach default and return -1.
            switch (name)
            { 
                case "ambientAudio.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ambience = value;
                    return xbs.ambience;
                case "defaultRegion.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.region = value;
                    return xbs.region;
                case "allowPause.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                   xbs.allowPause = value;
                    return xbs.allowPause;
                case "defaultControls.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.controls = value;
                    return xbs.controls;
                case "story.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.story = value;
                    return xbs.story;
                case "controlsScreen.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.controlsScreen = value;
                    return xbs.controlsScreen;
                case "sk.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.cosSkin = value;
                    return xbs.cosSkin;
                case "fl.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.cosFlashlight = value;
                    return xbs.cosFlashlight;
                case "lp.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.cosLaser = value;
                    return xbs.cosLaser;
                case "defaultCharacter.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.character = value;
                    return xbs.character;
                case "vibration.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.vibration = value;
                    return xbs.vibration;
                case "lydiaXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.lydiaXP = value;
                    return xbs.lydiaXP;
                case "kaneXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kaneXP = value;
                    return xbs.kaneXP;
                case "ivyXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyXP = value;
                    return xbs.ivyXP;
                case "harryXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.harryXP = value;
                    return xbs.harryXP;
                case "hankXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.hankXP = value;
                    return xbs.hankXP;
                case "elenaXP.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.elenaXP = value;
                    return xbs.elenaXP;
                case "l0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    // The perk cases index 0 to 4, so each perk array on XBStorageRW needs at
                    // least five elements, or the write throws IndexOutOfRangeException.
                    xbs.lydiaPerks[0] = value;
                    return xbs.lydiaPerks[0];
                case "l1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.lydiaPerks[1] = value;
                    return xbs.lydiaPerks[1];
                case "l2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.lydiaPerks[2] = value;
                    return xbs.lydiaPerks[2];
                case "l3":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.lydiaPerks[3] = value;
                    return xbs.lydiaPerks[3];
                case "l4":
                    xbs.lydiaPerks[4] = value;
                    return xbs.lydiaPerks[4];
                case "k0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kanePerks[0] = value;
                    return xbs.kanePerks[0];
                case "k1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kanePerks[1] = value;
                    return xbs.kanePerks[1];
                case "k2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kanePerks[2] = value;
                    return xbs.kanePerks[2];
                case "k3":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kanePerks[3] = value;
                    return xbs.kanePerks[3];
                case "k4":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.kanePerks[4] = value;
                    return xbs.kanePerks[4];
                case "i0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyPerks[0] = value;
                    return xbs.ivyPerks[0];
                case "i1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyPerks[1] = value;
                    return xbs.ivyPerks[1];
                case "i2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyPerks[2] = value;
                    return xbs.ivyPerks[2];
                case "i3":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyPerks[3] = value;
                    return xbs.ivyPerks[3];
                case "i4":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.ivyPerks[4] = value;
                    return xbs.ivyPerks[4];
                case "h0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.harryPerks[0] = value;
                    return xbs.harryPerks[0];
                case "h1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.harryPerks[1] = value;
                    return xbs.harryPerks[1];
                case "h2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.harryPerks[2] = value;
                    return xbs.harryPerks[2];
                case "h3":
                    xbs.harryPerks[3] = value;
                    return xbs.harryPerks[3];
                case "h4":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.harryPerks[4] = value;
                    return xbs.harryPerks[4];
                case "s0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.hankPerks[0] = value;
                    return xbs.hankPerks[0];
                case "s1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.hankPerks[1] = value;
                    return xbs.hankPerks[1];
                case "s2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.hankPerks[2] = value;
                    return xbs.hankPerks[2];
                case "s3":
                    xbs.hankPerks[3] = value;
                    return xbs.hankPerks[3];
                case "s4":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.hankPerks[4] = value;
                    return xbs.hankPerks[4];
                case "e0":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.elenaPerks[0] = value;
                    return xbs.elenaPerks[0];
                case "e1":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.elenaPerks[1] = value;
                    return xbs.elenaPerks[1];
                case "e2":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.elenaPerks[2] = value;
                    return xbs.elenaPerks[2];
                case "e3":
                    xbs.elenaPerks[3] = value;
                    return xbs.elenaPerks[3];
                case "e4":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    xbs.elenaPerks[4] = value;
                    return xbs.elenaPerks[4];
                default:
                    return -1;
            }
        }

        //We try to set the Floats into the
        //storage class instance
        public static float SetFloatStorage(string name, float value)
        {
            // There is no IsLongTermStorage guard here; the switch alone limits writes to the four
            // float keys. Returning the assignment expression hands back the stored value.
            switch (name)
            {
                case "turnSensitivity.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    return xbs.turnSensitivity = value;
                case "brightness.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    return xbs.brightness = value;
                case "globalAudio.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    return xbs.volume = value;
                case "voiceAudio.txt":
					if (Debug.isDebugBuild) Debug.Log("Setting long term storage for: " + name + " to: " + value);
                    return xbs.voiceVolume = value;
                default:
                    return -1.0f;
            }
        }

        //We try to get the Integers
        //from the storage class instance
        public static int GetIntStorage(string name)
        {
            // There is no guard here either. Short-term and float keys reach default and return
            // -1, which callers cannot tell apart from a stored -1.
            switch (name)
            {
                case "ambientAudio.txt":
                    return xbs.ambience;
                case "defaultRegion.txt":
                    return xbs.region;
                case "allowPause.txt":
                    return xbs.allowPause;
                case "defaultControls.txt":
                    return xbs.controls;
                case "story.txt":
                    return xbs.story;
                case "controlsScreen.txt":
                    return xbs.controlsScreen;
                case "sk.txt":
                    return xbs.cosSkin;
                case "fl.txt":
                    return xbs.cosFlashlight;
                case "lp.txt":
                    return xbs.cosLaser;
                case "defaultCharacter.txt":
                    return xbs.character;
                case "vibration.txt":
                    return xbs.vibration;
                case "lydiaXP.txt":
                    return xbs.lydiaXP;
                case "kaneXP.txt":
                    return xbs.kaneXP;
                case "ivyXP.txt":
                    return xbs.ivyXP;
                case "harryXP.txt":
                    return xbs.harryXP;
                case "hankXP.txt":
                    return xbs.hankXP;
                case "elenaXP.txt":
                    return xbs.elenaXP;
                case "l0":
                    // Reads the same perk slots the setter writes, with the same five-element
                    // bound on each array.
                    return xbs.lydiaPerks[0];
                case "l1":
                    return xbs.lydiaPerks[1];
                case "l2":
                    return xbs.lydiaPerks[2];
                case "l3":
                    return xbs.lydiaPerks[3];
                case "l4":
                    return xbs.lydiaPerks[4];
                case "k0":
                    return xbs.kanePerks[0];
                case "k1":
                    return xbs.kanePerks[1];
                case "k2":
                    return xbs.kanePerks[2];
                case "k3":
                    return xbs.kanePerks[3];
                case "k4":
                    return xbs.kanePerks[4];
                case "i0":
                    return xbs.ivyPerks[0];
                case "i1":
                    return xbs.ivyPerks[1];
                case "i2":
                    return xbs.ivyPerks[2];
                case "i3":
                    return xbs.ivyPerks[3];
                case "i4":
                    return xbs.ivyPerks[4];
                case "h0":
                    return xbs.harryPerks[0];
                case "h1":
                    return xbs.harryPerks[1];
                case "h2":
                    return xbs.harryPerks[2];
                case "h3":
                    return xbs.harryPerks[3];
                case "h4":
                    return xbs.harryPerks[4];
                case "s0":
                    return xbs.hankPerks[0];
                case "s1":
                    return xbs.hankPerks[1];
                case "s2":
                    return xbs.hankPerks[2];
                case "s3":
                    return xbs.hankPerks[3];
                case "s4":
                    return xbs.hankPerks[4];
                case "e0":
                    return xbs.elenaPerks[0];
                case "e1":
                    return xbs.elenaPerks[1];
                case "e2":
                    return xbs.elenaPerks[2];
                case "e3":
                    return xbs.elenaPerks[3];
                case "e4":
                    return xbs.elenaPerks[4];
                default:
                    return -1;
            }
        }

        //We try to get the Floats
        //from the storage class instance
        public static float GetFloatStorage(string name)
        {
            // Short-term keys return -1.0f here, and long-term int keys pass the guard but fall to
            // default, so they also yield -1.0f.
            if (!IsLongTermStorage(name))
                return -1.0f;

            switch (name)
            {
                case "turnSensitivity.txt":
                    return xbs.turnSensitivity;
                case "brightness.txt":
                    return xbs.brightness;
                case "globalAudio.txt":
                    return xbs.volume;
                case "voiceAudio.txt":
                    return xbs.voiceVolume;
                default:
                    return -1.0f;
            }
        }

           
    }
}
