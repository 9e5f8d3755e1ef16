/*
 * Lists each released bundle version as a static TrackedBundleVersionInfo, pairing a version
 * string with a consecutive index from 0 to 28. One shared Instance collects all 29 of them,
 * oldest first, into history and marks the newest as current. Static field initializers run in
 * text order, so Instance must stay below every Version field; moved higher, its constructor would
 * add nulls and current would be null. The Android version code is a separate literal and is not
 * taken from current.
 */
using System.Collections;

public class TrackedBundleVersion
{	
	public static readonly string bundleIdentifier = "com.calririo.lastofhumanity";
	public static readonly TrackedBundleVersionInfo Version_2_1_0 = new TrackedBundleVersionInfo("2.1.0", 0);
	public static readonly TrackedBundleVersionInfo Version_2_1_1 = new TrackedBundleVersionInfo("2.1.1", 1);
	
	public static readonly TrackedBundleVersionInfo Version_3_0_0 = new TrackedBundleVersionInfo("3.0.0", 2);
	public static readonly TrackedBundleVersionInfo Version_3_0_1 = new TrackedBundleVersionInfo("3.0.1", 3);
	public static readonly TrackedBundleVersionInfo Version_3_1_0 = new TrackedBundleVersionInfo("3.1.0", 4);
	public static readonly TrackedBundleVersionInfo Version_3_1_1 = new TrackedBundleVersionInfo("3.1.1", 5);
	public static readonly TrackedBundleVersionInfo Version_3_1_2 = new TrackedBundleVersionInfo("3.1.2", 6);
	public static readonly TrackedBundleVersionInfo Version_3_1_3 = new TrackedBundleVersionInfo("3.1.3", 7);
	public static readonly TrackedBundleVersionInfo Version_3_1_4 = new TrackedBundleVersionInfo("3.1.4", 8);
	public static readonly TrackedBundleVersionInfo Version_3_2_0 = new TrackedBundleVersionInfo("3.2.0", 9);
	public static readonly TrackedBundleVersionInfo Version_3_2_1 = new TrackedBundleVersionInfo("3.2.1", 10);
	public static readonly TrackedBundleVersionInfo Version_3_2_2 = new TrackedBundleVersionInfo("3.2.2", 11);
	public static readonly TrackedBundleVersionInfo Version_3_2_3 = new TrackedBundleVersionInfo("3.2.3", 12);
	public static readonly TrackedBundleVersionInfo Version_3_3_0 = new TrackedBundleVersionInfo("3.3.0", 13);
	public static readonly TrackedBundleVersionInfo Version_3_3_1 = new TrackedBundleVersionInfo("3.3.1", 14);
	public static readonly TrackedBundleVersionInfo Version_3_3_2 = new TrackedBundleVersionInfo("3.3.2", 15);
	public static readonly TrackedBundleVersionInfo Version_4_0_0 = new TrackedBundleVersionInfo("4.0.0", 16);
	public static readonly TrackedBundleVersionInfo Version_4_0_1 = new TrackedBundleVersionInfo("4.0.1", 17);
	public static readonly TrackedBundleVersionInfo Version_4_0_2 = new TrackedBundleVersionInfo("4.0.2", 18);
	public static readonly TrackedBundleVersionInfo Version_4_0_3 = new TrackedBundleVersionInfo("4.0.3", 19);
	public static readonly TrackedBundleVersionInfo Version_4_1_0 = new TrackedBundleVersionInfo("4.1.0", 20);
	public static readonly TrackedBundleVersionInfo Version_4_1_1 = new TrackedBundleVersionInfo("4.1.1", 21);
	public static readonly TrackedBundleVersionInfo Version_4_1_2 = new TrackedBundleVersionInfo("4.1.2", 22);
	public static readonly TrackedBundleVersionInfo Version_4_1_3 = new TrackedBundleVersionInfo("4.1.3", 23);
	public static readonly TrackedBundleVersionInfo Version_4_1_4 = new TrackedBundleVersionInfo("4.1.4", 24);
	public static readonly TrackedBundleVersionInfo Version_5_0_0 = new TrackedBundleVersionInfo("5.0.0", 25);
	public static readonly TrackedBundleVersionInfo Version_5_0_1 = new TrackedBundleVersionInfo("5.0.1", 26);
	public static readonly TrackedBundleVersionInfo Version_5_0_2 = new TrackedBundleVersionInfo("5.0.2", 27);
	public static readonly TrackedBundleVersionInfo Version_5_0_3 = new TrackedBundleVersionInfo("5.0.3", 28);
	
	/// <summary>
	/// The single shared object, built during type initialization after all Version fields above
	/// already have values.
	/// </summary>
	public static readonly TrackedBundleVersion Instance = new TrackedBundleVersion();
	
	/// <summary>
	/// Reads the instance field, so reassigning Instance.current changes what this returns.
	/// </summary>
	public static TrackedBundleVersionInfo Current 
	{
	 	get { return Instance.current; }
	}
	
	/// <summary>
	/// A fixed literal that does not follow current; changing one leaves the other as it was.
	/// </summary>
	public static int CurrentAndroidBundleVersionCode
	{
	 	get { return 503; }
	}
	
	/// <summary>
	/// Non-generic ArrayList, so entries come back as object and need a cast to
	/// TrackedBundleVersionInfo.
	/// </summary>
	public ArrayList history = new ArrayList();
	
	/// <summary>
	/// Field initializers run before the constructor body, so current already holds Version_5_0_3
	/// when it is appended below.
	/// </summary>
	public TrackedBundleVersionInfo current = Version_5_0_3;
	
	/// <summary>
	/// Appends in release order, so history[i] is the entry built with index i: for example,
	/// history[2] is Version_3_0_0, built with index 2.
	/// </summary>
	public TrackedBundleVersion()
	{
		history.Add(Version_2_1_0);
		history.Add(Version_2_1_1);
		
		history.Add(Version_3_0_0);
		history.Add(Version_3_0_1);
		history.Add(Version_3_1_0);
		history.Add(Version_3_1_1);
		history.Add(Version_3_1_2);
		history.Add(Version_3_1_3);
		history.Add(Version_3_1_4);
		history.Add(Version_3_2_0);
		history.Add(Version_3_2_1);
		history.Add(Version_3_2_2);
		history.Add(Version_3_2_3);
		history.Add(Version_3_3_0);
		history.Add(Version_3_3_1);
		history.Add(Version_3_3_2);
		history.Add(Version_4_0_0);
		history.Add(Version_4_0_1);
		history.Add(Version_4_0_2);
		history.Add(Version_4_0_3);
		history.Add(Version_4_1_0);
		history.Add(Version_4_1_1);
		history.Add(Version_4_1_2);
		history.Add(Version_4_1_3);
		history.Add(Version_4_1_4);
		history.Add(Version_5_0_0);
		history.Add(Version_5_0_1);
		history.Add(Version_5_0_2);
		// The newest entry is added through current rather than by name; a new release means a
		// field with index 29, adding Version_5_0_3 to history by name, and pointing current at
		// the new field.
		history.Add(current);
	}
}
