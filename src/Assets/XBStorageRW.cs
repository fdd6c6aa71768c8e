using UnityEngine;
using System.IO;

namespace Assets {
	/// <summary>
	/// This class handles streaming into and out of xbox one's player file.
	/// Any variable that we need to be save is to be found here and in DataSerializer.cs
	/// </summary>
	public class XBStorageRW {
		public XBLiveServices xbl;	//Needed so that we may get the inventory
		/// <summary>
		/// Ranges noted on these fields are not enforced; Desserialize stores whatever value the
		/// block holds.
		/// </summary>
		public float turnSensitivity = 0.5f;	//0-1
		public int character;					//0 - Lydia, 1 - Kane, 2 - Ivy, 3 - Harry, 4 - Hank, 5 - Maddy
		public int vibration = 1;				//1 - Vibration On, 0 - Vibration off
		public int region;						//0 - NA, 1 - EU
		public int controls;
		public float brightness = 0.12f;		//0-1
		public float volume = 1f;				//0-1
		public int ambience = 1;				//1 - On, 0 - Off
		public float voiceVolume = 1f;			//0-1
		public int allowPause = 1;				//1 - On, 0 - Off
		public int cosFlashlight=0;
		public int cosLaser=0;
		public int cosSkin=0;
		public int story;
		public int controlsScreen;
		//Character XP
		public int lydiaXP;
		public int kaneXP;
		public int ivyXP;
		public int harryXP;
		public int hankXP;
		public int elenaXP; 

		//Character Perks
		public int[] lydiaPerks = new int[5]{-1,-1,-1,-1,-1};
		public int[] kanePerks = new int[5]{-1,-1,-1,-1,-1};
		public int[] ivyPerks = new int[5]{-1,-1,-1,-1,-1};
		public int[] harryPerks = new int[5]{-1,-1,-1,-1,-1};
		public int[] hankPerks = new int[5]{-1,-1,-1,-1,-1};
		public int[] elenaPerks = new int[5]{-1,-1,-1,-1,-1};

		/// <summary>
		/// Writes the save block as a flat run of 4-byte little-endian values, 304 bytes in all: 13
		/// settings (52), 25 item counts (100), story and controlsScreen (8), six XP values (24)
		/// and 30 perk slots (120). Desserialize reads the same order field for field, so any write
		/// added, removed or moved here must be mirrored there or every later value shifts.
		/// </summary>
		public byte[] Serialize(){
			//Get the XboxLiveServices script if not already got
			if(xbl == null) {
				GameObject objectRef = GameObject.Find("XboxLiveServices");
				if(objectRef != null) {
					xbl = objectRef.GetComponent<XBLiveServices>();
					if(Debug.isDebugBuild) Debug.Log("XboxOnePlayerPrefs.cs :: Serialize() - Found the XboxLiveServices Script");
				}
			}

			//Save all variables into the player save file
			using (MemoryStream m = new MemoryStream()){
				// Serialize needs a GameObject named "XboxLiveServices" carrying XBLiveServices,
				// because the item counts below come from its inventory.
				using (BinaryWriter writer = new BinaryWriter(m)){
					if(Debug.isDebugBuild) Debug.Log ("About to set character, which is: " + character);
					writer.Write (character);
					if(Debug.isDebugBuild) Debug.Log ("About to set turn sens, which is: " + turnSensitivity);
					writer.Write (turnSensitivity);
					if(Debug.isDebugBuild) Debug.Log ("About to set region, which is: " + region);
					writer.Write (region);
					if(Debug.isDebugBuild) Debug.Log ("About to set vibration, which is: " + vibration);
					writer.Write (vibration);
					if(Debug.isDebugBuild) Debug.Log ("About to set controls, which is: " + controls);
					writer.Write (controls);
					writer.Write (brightness);
					writer.Write (volume);
					writer.Write (ambience);
					writer.Write (voiceVolume);
					writer.Write (allowPause);
					writer.Write (cosFlashlight);
					writer.Write (cosLaser);
					writer.Write (cosSkin);
				
					//Currency, Throwables, Items
					//Currency
					if(xbl.GetInventory().FindItem(1) != null) writer.Write(xbl.GetInventory().FindItem(1).count);
					else writer.Write(0);//Medals Count
					if(xbl.GetInventory().FindItem(28) != null) writer.Write(xbl.GetInventory().FindItem(28).count);
					else writer.Write(0);//Skill Points Count
					if(xbl.GetInventory().FindItem(31) != null) writer.Write(xbl.GetInventory().FindItem(31).count);
					else writer.Write(0);//Throwables Count
					if(xbl.GetInventory().FindItem(32) != null) writer.Write(xbl.GetInventory().FindItem(32).count);
					else writer.Write(0);//Molotov Briefcase Count
					if(xbl.GetInventory().FindItem(34) != null) writer.Write(xbl.GetInventory().FindItem(34).count);
					else writer.Write(0);//Grenade Briefcase Count

					//Throwables
					if(xbl.GetInventory().FindItem(8) != null) writer.Write(xbl.GetInventory().FindItem(8).count);
					else writer.Write(0);//Grenades Count
					if(xbl.GetInventory().FindItem(15) != null) writer.Write(xbl.GetInventory().FindItem(15).count);
					else writer.Write(0);//Shock Grenades Count
					if(xbl.GetInventory().FindItem(35) != null) writer.Write(xbl.GetInventory().FindItem(35).count);
					else writer.Write(0);//Cryo Grenade Count
					if(xbl.GetInventory().FindItem(11) != null) writer.Write(xbl.GetInventory().FindItem(11).count);
					else writer.Write(0);//Molotov Count
					if(xbl.GetInventory().FindItem(36) != null) writer.Write(xbl.GetInventory().FindItem(36).count);
					else writer.Write(0);//Dart Count
					if(xbl.GetInventory().FindItem(37) != null) writer.Write(xbl.GetInventory().FindItem(37).count);
					else writer.Write(0);//Cryo Dart Count
					if(xbl.GetInventory().FindItem(17) != null) writer.Write(xbl.GetInventory().FindItem(17).count);
					else writer.Write(0);//Sedative Dart Count

					//Items
					if(xbl.GetInventory().FindItem(29) != null) writer.Write(xbl.GetInventory().FindItem(29).count);
					else writer.Write(0);//Shotgun Shells Count
					if(xbl.GetInventory().FindItem(30) != null) writer.Write(xbl.GetInventory().FindItem(30).count);
					else writer.Write(0);//SMG Magazine Count
					if(xbl.GetInventory().FindItem(2) != null) writer.Write(xbl.GetInventory().FindItem(2).count);
					else writer.Write(0);//Medkit Count
					if(xbl.GetInventory().FindItem(9) != null) writer.Write(xbl.GetInventory().FindItem(9).count);
					else writer.Write(0);//Night Vision Count
					if(xbl.GetInventory().FindItem(16) != null) writer.Write(xbl.GetInventory().FindItem(16).count);
					else writer.Write(0);//Sedative Count
					if(xbl.GetInventory().FindItem(38) != null) writer.Write(xbl.GetInventory().FindItem(38).count);
					else writer.Write(0);//Crate Breacher
					if(xbl.GetInventory().FindItem(12) != null) writer.Write(xbl.GetInventory().FindItem(12).count);
					else writer.Write(0);//Cipher Decoder
					if(xbl.GetInventory().FindItem(4) != null) writer.Write(xbl.GetInventory().FindItem(4).count);
					else writer.Write(0);//Blue Key
					if(xbl.GetInventory().FindItem(5) != null) writer.Write(xbl.GetInventory().FindItem(5).count);
					else writer.Write(0);//Green Key
					if(xbl.GetInventory().FindItem(6) != null) writer.Write(xbl.GetInventory().FindItem(6).count);
					else writer.Write(0);//Red Key
					if(xbl.GetInventory().FindItem(7) != null) writer.Write(xbl.GetInventory().FindItem(7).count);
					else writer.Write(0);//Yellow Key
					if(xbl.GetInventory().FindItem(10) != null) writer.Write(xbl.GetInventory().FindItem(10).count);
					else writer.Write(0);//Lockpicks
					if(xbl.GetInventory().FindItem(3) != null) writer.Write(xbl.GetInventory().FindItem(3).count);
					else writer.Write(0);//Hacking Tool

					//RPG Menu Details
					writer.Write(story);

					//Control Scheme 
					writer.Write(controlsScreen);

					//Save the Stats
					writer.Write(lydiaXP);
					writer.Write(kaneXP);
					writer.Write(ivyXP);
					writer.Write(harryXP);
					writer.Write(hankXP);
					writer.Write(elenaXP);

					//Save the Perks
					try{
						// Perks are interleaved by slot: slot 0 for all six characters, then slot
						// 1, and so on. The read loop uses the same order, so changing it to one
						// character's five perks at a time would split both loops apart.
						for(int i=0;i<5;i++){
							writer.Write(lydiaPerks[i]);
							writer.Write(kanePerks[i]);
							writer.Write(ivyPerks[i]);
							writer.Write(harryPerks[i]);
							writer.Write(hankPerks[i]);
							writer.Write(elenaPerks[i]);
						}
					}catch{
					}
				}
				//result is the binary file to save.  This can be saved as is to disk or wrapped in a CDataHeader 
				byte[] result = m.ToArray ();
				
				// The returned array is a copy of the stream contents, so it stays valid after the
				// stream is disposed.
				return result;
			}
		}
		
		/// <summary>
		/// Deserializes a chunk of binary data to retrieve the player's saved settings
		/// </summary>
		/// <param name="data">Byte[] of data to deserialize</param>
		public void Desserialize(byte[] data){

			//Get the XboxLiveServices script if not already got
			if(xbl == null) {
				GameObject objectRef = GameObject.Find("XboxLiveServices");
				if(objectRef != null) {
					xbl = objectRef.GetComponent<XBLiveServices>();
					if(Debug.isDebugBuild) Debug.Log("XboxOnePlayerPrefs.cs :: Serialize() - Found the XboxLiveServices Script");
				}
			}
			if(Debug.isDebugBuild) Debug.Log ("Inside Deserialize()");
			// Reads from the given array directly; data must hold at least the 156 bytes up to the
			// end of the story value, or ReadInt32/ReadSingle throw outside any catch.
			using (MemoryStream m = new MemoryStream(data)){
				if(Debug.isDebugBuild) Debug.Log ("Inside memory stream");
				using (BinaryReader reader = new BinaryReader(m)){
					if(Debug.isDebugBuild) Debug.Log ("About to get character");
					// Settings are applied to the fields as they are read, so a block that fails
					// partway leaves earlier fields loaded and later ones unchanged.
					character = reader.ReadInt32();
					if(Debug.isDebugBuild) Debug.Log ("Character was: " + character);
					turnSensitivity = reader.ReadSingle();
					if(Debug.isDebugBuild) Debug.Log ("Turn sensitvity: " + turnSensitivity);
					region = reader.ReadInt32();
					if(Debug.isDebugBuild) Debug.Log ("Region is: " + region);
					vibration = reader.ReadInt32();
					if(Debug.isDebugBuild) Debug.Log ("Vibration: " + vibration);

					if(Debug.isDebugBuild) Debug.Log ("About to get controls");
					controls = reader.ReadInt32();
					if(Debug.isDebugBuild) Debug.Log ("Controls was: " + controls);
					brightness = reader.ReadSingle();
					volume = reader.ReadSingle();
					ambience = reader.ReadInt32();
					voiceVolume = reader.ReadSingle();
					allowPause = reader.ReadInt32();
					cosFlashlight = reader.ReadInt32();
					cosLaser = reader.ReadInt32();
					cosSkin = reader.ReadInt32();
				
					//Currency, Throwables, Items
					//Currency
					xbl.ClearInventory();
					// These ids must appear in the same order as the FindItem calls in Serialize;
					// the block stores only counts, not ids, so position alone says which item a
					// count belongs to.
					xbl.AddItemToInventory(1,reader.ReadInt32(),false);//Medals Count
					xbl.AddItemToInventory(28,reader.ReadInt32(),false);//Skill Points Count
					xbl.AddItemToInventory(31,reader.ReadInt32(),false);//Throwables Count
					xbl.AddItemToInventory(32,reader.ReadInt32(),false);//Molotov Briefcase Count
					xbl.AddItemToInventory(34,reader.ReadInt32(),false);//Grenade Briefcase Count

					//Throwables
					xbl.AddItemToInventory(8,reader.ReadInt32(),false);//Grenades Count
					xbl.AddItemToInventory(15,reader.ReadInt32(),false);//Shock Grenades Count
					xbl.AddItemToInventory(35,reader.ReadInt32(),false);//Cryo Grenade Count
					xbl.AddItemToInventory(11,reader.ReadInt32(),false);//Molotov Count
					xbl.AddItemToInventory(36,reader.ReadInt32(),false);//Dart Count
					xbl.AddItemToInventory(37,reader.ReadInt32(),false);//Cryo Dart Count
					xbl.AddItemToInventory(17,reader.ReadInt32(),false);//Sedative Dart Count

					//Items
					xbl.AddItemToInventory(29,reader.ReadInt32(),false);//Shotgun Shells Count
					xbl.AddItemToInventory(30,reader.ReadInt32(),false);//SMG Magazine Count
					xbl.AddItemToInventory(2,reader.ReadInt32(),false);//Medkit Count
					xbl.AddItemToInventory(9,reader.ReadInt32(),false);//Night Vision Count
					xbl.AddItemToInventory(16,reader.ReadInt32(),false);//Sedative Count
					xbl.AddItemToInventory(38,reader.ReadInt32(),false);//Crate Breacher
					xbl.AddItemToInventory(12,reader.ReadInt32(),false);//Cipher Decoder
					xbl.AddItemToInventory(4,reader.ReadInt32(),false);//Blue Key
					xbl.AddItemToInventory(5,reader.ReadInt32(),false);//Green Key
					xbl.AddItemToInventory(6,reader.ReadInt32(),false);//Red Key
					xbl.AddItemToInventory(7,reader.ReadInt32(),false);//Yellow Key
					xbl.AddItemToInventory(10,reader.ReadInt32(),false);//Lockpicks
					xbl.AddItemToInventory(3,reader.ReadInt32(),false);//Hacking Tool

					//RPG MEnu Details
					story = reader.ReadInt32();

					//Control Scheme 
					try{
						// If the block ends here, the end-of-stream error is swallowed and
						// controlsScreen keeps its current value.
						controlsScreen = reader.ReadInt32();
					}catch{
					}

					//Load the Stats
					try{
						// If the block ends before or among the XP values, the error is swallowed
						// and the values not read keep what they held.
						lydiaXP = reader.ReadInt32();
						kaneXP = reader.ReadInt32();
						ivyXP = reader.ReadInt32();
						harryXP = reader.ReadInt32();
						hankXP = reader.ReadInt32();
						elenaXP = reader.ReadInt32();
					}catch{
					}

					//Load the Perks
					try{
						// If the block ends partway through the perks, the slots already read hold
						// loaded values and the rest keep what they held before, since the error
						// is swallowed.
						for(int i=0;i<5;i++){
							lydiaPerks[i] = reader.ReadInt32();
							kanePerks[i] = reader.ReadInt32();
							ivyPerks[i] = reader.ReadInt32();
							harryPerks[i] = reader.ReadInt32();
							hankPerks[i] = reader.ReadInt32();
							elenaPerks[i] = reader.ReadInt32();
						}
					}catch{
					}
				}
			}
		}
	}
}
