/*
 * Loads a Tally System Configuration text file into the shared TSCTables lists while updating the
 * progress form and finally reporting an outcome. ReadTSCConfigFile clears the tables, scans for
 * bracketed section headers and hands the open reader to a per-section method. That method
 * consumes key=value lines until its closing key, appends one entry and returns true. The [Total]
 * section's counts only drive the progress display and ReadGPIInput's line count, and its
 * NVar/VVar pairs add variable-control entries. Two static flags carry cancellation and failure
 * across all instances, and the finally block turns them into the status passed to the Finished
 * event.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace TallyConsoleApplication
{
  /// <summary>
  /// Signature for the Finished event; the event arguments carry the ReadStatus chosen when
  /// ReadTSCConfigFile ends.
  /// </summary>
  public delegate void TSCReaderEndEventHandler (object sender, TSCReaderEventArgs e);

	// This class contains routines to parse .TSC (Tally System Configuration) files.
	// Once read, this data is stored globally for access by any other TallySystemConsole functions
	public class TSCReader
	{
		// Flag used to break out of a loop in case of any I/O error
		static private bool cancelFlag = false;

    // Flag set to indicate failure to open or read file contents
    static private bool failedFlag = false;

    // Keeps track of our read processing stages
    private ProgressState TSCReadState;

    // Define an event that process is completed or aborted so that parent class knows when read command has finished
    public event TSCReaderEndEventHandler Finished;

    /// <summary>
    /// Raises Finished with the given status and does nothing when no handler is attached.
    /// ReadTSCConfigFile calls it from its finally block, so it fires on success, failure and
    /// cancel alike.
    /// </summary>
    protected virtual void OnTSCReaderEnd (TSCReaderEventArgs e)
    {
      if ( Finished != null )
        Finished (this , e);
    }

    public TSCReader ()
    {
			// Both flags are static, so constructing any TSCReader clears a pending Stop request
			// and an earlier failure for every instance; create the reader before a read starts,
			// not during one.
			cancelFlag = false;
      failedFlag = false;
		}

		// Use this function to stop the TSC read process if it is currently active
		public static void Stop()
		{
			// Just set a flag which should cause the file process to terminate
			Trace.Write( "Calling to stop actively running TSC reader..." );
			// Every section loop tests this flag before each line, so reading stops at the next
			// line read; ReadTSCConfigFile then clears the tables and reports CANCELLED. Because
			// the flag is static, it stops whichever reader is running.
			cancelFlag = true;
		}

    /// <summary>
    /// Common error path for all section readers. The reader that called this then returns false,
    /// which ends the main loop, and failedFlag makes ReadTSCConfigFile report FAILED rather than
    /// FINISHED.
    /// </summary>
    private void HandleTSCReadingException( Exception e )
    {
      // Set flag
      failedFlag = true;
      
      Trace.WriteException( e );

      // Show error message
      MessageBox.Show( e.Message , "TSC Reading Failure" , MessageBoxButtons.OK , MessageBoxIcon.Hand );
      // Runs after the user dismisses the message box; the progress form is then hidden because
      // the read ends after this error.
      frmTallySystem.mainFormControl.BringIntoFocus(); // Bring our form back to front if possible

      // Get rid of progress bar form if open
      if ( frmTallySystem.progressForm.IsOpen() )
        frmTallySystem.progressForm.HideProgressForm();
    }

    private void UpdateProgressDisplay (ProgressState state , int currentCount , int totalCount) {
      // Turns the sending-mode flag off on the shared progress form before each update, so every
      // display call made during reading has that flag cleared.
      frmTallySystem.progressForm.ProgressIsSendingMode = false;
      frmTallySystem.progressForm.DisplayProgress( state , currentCount , totalCount);
    }

	


		// Read section #7 : Monitor Configuration
		private bool ReadMonitorWall( StreamReader reader )
		{
      // Reads lines until the first Name key, which both names the wall and closes the section, so
      // other keys in a Layout section are ignored. Returns false if the stream ends or a cancel
      // arrives before a Name line.
      TSCReadState = ProgressState.MONITOR_WALLS;
      try
      {
				string currentLine;
				string[] splitpair;
				TSCTables.MonitorWallDefinition entry = new TSCTables.MonitorWallDefinition();

				while ( !cancelFlag && !reader.EndOfStream )
				{
					currentLine = reader.ReadLine();
					// Splits at the first '=' only, so a value may itself contain '='. Lines with
					// no '=' or with '=' at position 0 yield no pair and are skipped; every reader
					// below uses this same split.
					int equalSignPos = currentLine.IndexOf( '=' );
					if ( equalSignPos > 0 )
					{
						splitpair = new string[2];
						splitpair[0] = currentLine.Substring( 0 , equalSignPos );
						splitpair[1] = currentLine.Substring( equalSignPos + 1 );
					}
					else
						splitpair = null;

					if ( splitpair != null )
					{
						if ( splitpair[0] == "Name" )
						{
							entry.Name = splitpair[1];
							TSCTables.monitorWalls.Add( entry );
							return ( true );
						}
					}
				}
			}
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			return ( false );
		}

    // Read section #3 : Resource Device
    private bool ReadResourceDevice( StreamReader reader )
    {
      // Keys depend on order. Port must come before Type, since Type turns the stored interface
      // start into InterfaceIdx. Type must come before Address, IPAddress and Format, since they
      // consult the template that Type looks up. Format closes the section.
      TSCReadState = ProgressState.RESOURCE_DEVICE;
      String currentLine;
      String[] splitpair;
      ResourceDeviceTemplate.ResourceDeviceInfo template = new ResourceDeviceTemplate.ResourceDeviceInfo();
      // These values are kept across lines until Type and Format use them. With no Port key both
      // stay 0, which gives InterfaceIdx 1.
      int interfacePortStart = 0, commPortStart = 0;

      try
      {
        TSCTables.ResourceDeviceDefinition entry = new TSCTables.ResourceDeviceDefinition();

        while ( !cancelFlag && !reader.EndOfStream )
        {
          currentLine = reader.ReadLine();
          int equalSignPos = currentLine.IndexOf( '=' );
          if ( equalSignPos > 0 )
          {
            splitpair = new String[2];
            splitpair[0] = currentLine.Substring( 0 , equalSignPos );
            splitpair[1] = currentLine.Substring( equalSignPos + 1 );      
          }
          else
            splitpair = null;

          if ( splitpair != null )
          {
            if ( splitpair[0] == "Name" )
              entry.Name = splitpair[1];

            else if ( splitpair[0] == "Port" )
            {
              // Port carries two space-separated integers, the interface start and then the COM
              // start; for example "3 5" stores 3 and 5. Any other count throws and is reported
              // through HandleTSCReadingException.
              String[] interfaceCommPortStart = splitpair[1].Split( ' ' );
              if ( interfaceCommPortStart.Length == 2 )
              {
                interfacePortStart = Convert.ToInt32( interfaceCommPortStart[0] );
                commPortStart = Convert.ToInt32( interfaceCommPortStart[1] );
              }
              else
                throw new Exception( "Invalid # of Port values (expecting 2) in TSC file for Resource Device " + entry.Name );
            }

            else if ( splitpair[0] == "Type" )
            {
              entry.ProtocolName = splitpair[1];
              // Looks the device up by the Type string as an alias; an empty template means no
              // such definition exists, and the read fails.
              template = ResourceDeviceTemplate.FindResourceDeviceByAlias( entry.ProtocolName );
              if ( ResourceDeviceTemplate.IsEmpty( template ) )
              {
                throw (new Exception( "Device \"" + entry.ProtocolName + "\" not recognized.  Please check ResourceDevices.xml definition file." ));
              }

              // The file value is shifted up by one, so Port "3 5" gives InterfaceIdx 4. The 0-55
              // check therefore accepts file values from -1 to 54.
              entry.Port.InterfaceIdx = interfacePortStart + 1;
              if ( entry.Port.InterfaceIdx < 0 || entry.Port.InterfaceIdx > 55 )
                throw new Exception( "Invalid Interface # not in range between 0-55 for Resource Device " + entry.Name );
            }

            // Check if device uses an address
            else if ( splitpair[0] == "Address" )
            {
              // The single Address value can serve two roles depending on the template flags: the
              // device's base address, the secondary COM port, or both.
              if ( template.Port != null && template.Port.UseDeviceAddress )
                entry.Port.BaseAddress = Convert.ToInt32( splitpair[1] ); 

              // Process resource devices which have 2 COM ports possibilities
              if ( template.Port != null && template.Port.UseSecondaryComm )
              {
                // The secondary COM value is 1-based in the file. 0 means none and is stored as
                // -1; otherwise it is decremented, so 3 becomes 2, and the result must lie in
                // 0-11, meaning file values 1-12 are valid.
                entry.Port.CommPort2Idx = Convert.ToInt32( splitpair[1] );
                if ( entry.Port.CommPort2Idx == 0 )
                  entry.Port.CommPort2Idx = -1;
                else
                {
                  entry.Port.CommPort2Idx--;
                  if ( entry.Port.CommPort2Idx < 0 || entry.Port.CommPort2Idx > 11 )
                    throw new Exception( "Invalid Secondary COM port not in range between 0-11 for Resource Device " + entry.Name );
                }
              }
            }

            // Check if device uses an IP address or that may have 2 IP addresses possibilities
            else if ( splitpair[0] == "IPAddress" )
            {
              // Two IP addresses must be present even when the template uses only one. Each is
              // eight hex digits read two at a time as octets, so C0A80001 gives 192, 168, 0, 1; a
              // string shorter than eight characters makes Substring throw and fails the read.
              String[] ipAddresses = splitpair[1].Split( ' ' );
              if ( ipAddresses.Length == 2 ) // verify we found top two IP addr
              {
                if ( template.Port != null )
                {
                  if ( template.Port.UseTCPIP )
                  {
                    entry.Port.IP1.octet1 = Int16.Parse( ipAddresses[0].Substring( 0 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP1.octet2 = Int16.Parse( ipAddresses[0].Substring( 2 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP1.octet3 = Int16.Parse( ipAddresses[0].Substring( 4 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP1.octet4 = Int16.Parse( ipAddresses[0].Substring( 6 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                  }
                  if ( template.Port.UseSecondaryTCPIP )
                  {
                    entry.Port.IP2.octet1 = Int16.Parse( ipAddresses[1].Substring( 0 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP2.octet2 = Int16.Parse( ipAddresses[1].Substring( 2 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP2.octet3 = Int16.Parse( ipAddresses[1].Substring( 4 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                    entry.Port.IP2.octet4 = Int16.Parse( ipAddresses[1].Substring( 6 , 2 ) , System.Globalization.NumberStyles.HexNumber );
                  }
                }
              }
              else
                throw new Exception( "Invalid # of IP addresses (expecting 2) in TSC file for Resource Device " + entry.Name );
            }

            else if ( splitpair[0] == "Format" )
            {
              // Only process Format settings for devices that use COM comms
              if ( template.Port != null && template.Port.UseComm )
              {
                // COM devices take their index from the second Port value read earlier, used as is
                // with no 1-based shift, and it must already be in 0-11.
                entry.Port.CommPortIdx = commPortStart;
                if ( entry.Port.CommPortIdx >= 0 && entry.Port.CommPortIdx <= 11 )
                {
                  entry.Port.CommSettings = splitpair[1];

                  // Append the stop bit setting if it is not already present
                  if ( entry.Port.CommSettings.Length > 2 )
                  {
                    // Settings longer than two characters get "/1" appended unless they already
                    // end in it, so "9600/8/none" becomes "9600/8/none/1"; strings of two
                    // characters or fewer are stored unchanged.
                    if ( entry.Port.CommSettings.Substring( entry.Port.CommSettings.Length - 2 ) != "/1")
                      entry.Port.CommSettings += "/1";
                  }               
                }
                else
                {
                  throw new Exception( "Invalid COM port not in range between 0-11 for Resource Device " + entry.Name );
                }
              }
              else
              {
                // Non-COM devices get COM index 0 and a default settings string, so every stored
                // device has both values set whatever its port type.
                entry.Port.CommPortIdx = 0;
                entry.Port.CommSettings = "9600/7/none/1";
              }

              // Format is the closing key. The device is added only here, so a section without
              // Format adds nothing and returns false at end of stream.
              TSCTables.resourceDevices.Add( entry );
              return ( true );
            }
          }
        }

      }
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
      return ( false );
    }

    // Read section #4 : Resource Input/Output List
    private bool ReadResourceItem( StreamReader reader )
    {
      // Style closes the section, so Name, Short, Long, Resource, Type and Priority must come
      // before it to be stored with the item.
      TSCReadState = ProgressState.RESOURCE_ITEM_NAME;
      try
      {
				String currentLine;
				String[] splitpair;
				TSCTables.ResourceItemDefinition entry = new TSCTables.ResourceItemDefinition();

				while ( !cancelFlag && !reader.EndOfStream )
				{
					currentLine = reader.ReadLine();
					int equalSignPos = currentLine.IndexOf( '=' );
					if ( equalSignPos > 0 )
					{
						splitpair = new String[2];
						splitpair[0] = currentLine.Substring( 0 , equalSignPos );
						splitpair[1] = currentLine.Substring( equalSignPos + 1 );
					}
					else
						splitpair = null;

					if ( splitpair != null )
					{
						if ( splitpair[0] == "Name" )
							entry.InputName = splitpair[1];

						else if ( splitpair[0] == "Short" )
							entry.ShortName = splitpair[1];

						else if ( splitpair[0] == "Long" )
							entry.LongName = splitpair[1];

						else if ( splitpair[0] == "Resource" )
							entry.ResourceDeviceName = splitpair[1];

						else if ( splitpair[0] == "Type" )
						{
							// The integer is cast before it is checked, so any number converts,
							// but only values equal to INPUT, OUTPUT or INOUT pass.
							entry.Type = (ResourceType)Convert.ToInt32( splitpair[1] );
							if ( entry.Type != ResourceType.INPUT && entry.Type != ResourceType.OUTPUT && entry.Type != ResourceType.INOUT  )
							{
								throw new Exception( "Unrecognized Type value for Resource Item " + entry.InputName );
							}
						}

						else if ( splitpair[0] == "Priority" )
							entry.Priority = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Style" )
						{
							String[] styles = splitpair[1].Split( ' ' );
							if ( !( styles.Length == 2 ) )
							{
								throw new Exception( "Invalid # of Styles (expecting 2) in TSC file for Resource Item " + entry.InputName );
							}

							// Style holds two values, A and B, each in 0-4; for example "1 4" is
							// accepted and "4 4" is rejected. The 4-and-4 test runs before the
							// range tests, so that pair gets its own message.
							entry.StyleA = Convert.ToInt32( styles[0] );
							entry.StyleB = Convert.ToInt32( styles[1] );

							if ( entry.StyleA == 4 && entry.StyleB == 4 )
								throw new Exception( "Cannot have Style A set to B, and Style B set to A for Resource Item " + entry.InputName );

							if ( entry.StyleA < 0 || entry.StyleA > 4 )
								throw new Exception( "Invalid value for Style A.  Must be between range 0-4 for Resource Item " + entry.InputName );

							if ( entry.StyleB < 0 || entry.StyleB > 4 )
								throw new Exception( "Invalid value for Style B.  Must be between range 0-4 for Resource Item " + entry.InputName );

							TSCTables.resourceItems.Add( entry );
							return ( true );
						}
					}
				}
			}
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			return ( false );
		}

		// Read section #5 : Resource Output Table
		private bool ReadResourceOutput( StreamReader reader )
		{
      TSCReadState = ProgressState.RESOURCE_OUTPUT_CONTROL;
      try
      {
				String currentLine;
				String[] splitpair;
				// TVar closes the section. Name, Resource and Control lines seen before it are
				// kept, and the entry is added with the TVar value.
				TSCTables.ResourceOutputDefinition entry = new TSCTables.ResourceOutputDefinition();

				while ( !cancelFlag && !reader.EndOfStream )
				{
					currentLine = reader.ReadLine();
					int equalSignPos = currentLine.IndexOf( '=' );
					if ( equalSignPos > 0 )
					{
						splitpair = new String[2];
						splitpair[0] = currentLine.Substring( 0 , equalSignPos );
						splitpair[1] = currentLine.Substring( equalSignPos + 1 );
					}
					else
						splitpair = null;

					if ( splitpair != null )
					{
						if ( splitpair[0] == "Name" )
							entry.OutputName = splitpair[1];

						else if ( splitpair[0] == "Resource" )
							entry.ResourceDeviceName = splitpair[1];

						else if ( splitpair[0] == "Control" )
							entry.Control = splitpair[1];

						else if ( splitpair[0] == "TVar" )
						{
							entry.TVar = Convert.ToInt32( splitpair[1] );
							TSCTables.resourceOutputs.Add( entry );
							return ( true );
						}
					}
				}
      }
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			return ( false );
		}


    // Returns the Resource name from Signal connection string "Res::Name"
    // Returns NULL if failed
    String GetSignalResource( String connectionPoint ) {
      // Finds the first "::" and returns the text before it. The checks require text on both
      // sides: in "Cam1::Out" the separator is at 4 and the length is 9, and 4 < 7, so "Cam1" is
      // returned. "AB::" fails because nothing follows the separator, and "::XY" fails because the
      // separator is at 0.
      int colon = connectionPoint.IndexOf( "::" );
      try {
        if ( connectionPoint.Length >= 4 && colon > 0 && colon < ( connectionPoint.Length - 2 ) ) {
          String res = connectionPoint.Substring( 0 , colon );
          return res;
        }
      } catch ( Exception e ) {
        Trace.WriteException( e );
      }
      return null;
    }

    // Returns the Input/Output Name from Signal connection string "Res::Name"
    // Returns NULL if failed
    String GetSignalInOutName( String connectionPoint ) {
      // Applies the same checks as GetSignalResource and returns everything after the first "::",
      // so "Cam1::Out" gives "Out" and "A::B::C" gives "B::C".
      int colon = connectionPoint.IndexOf( "::" );
      try {
        if ( connectionPoint.Length >= 4 && colon > 0 && colon < ( connectionPoint.Length - 2 ) ) {
          String name = connectionPoint.Substring( colon + 2 );
          return name;
        }
      } catch ( Exception e ) {
        Trace.WriteException( e );
      }
      return null;
    }


    // Read section #7 : Interconnect definition
    private bool ReadInterconnect( StreamReader reader ) {
      // Each Signal section names one endpoint of a path, and sections that share a Name are
      // merged into one signalPaths entry. Connect closes the section, and the endpoint's role
      // comes from whatever Type was read before it.
      TSCReadState = ProgressState.INTERCONNECT;
      try {
        String currentLine;
        String[] splitpair;
        bool isOrigin;

        TSCTables.SignalPathDefinition signal = new TSCTables.SignalPathDefinition();
        signal.Destinations = new System.Collections.Generic.List<TSCTables.SignalDestination>();

        while ( !cancelFlag && !reader.EndOfStream ) {
          currentLine = reader.ReadLine();
          int equalSignPos = currentLine.IndexOf( '=' );
          if ( equalSignPos > 0 ) {
            splitpair = new String[2];
            splitpair[0] = currentLine.Substring( 0 , equalSignPos );
            splitpair[1] = currentLine.Substring( equalSignPos + 1 );
          } else
            splitpair = null;

          if ( splitpair != null ) {
            if ( splitpair[0] == "Name" )
              signal.Name = splitpair[1];

            else if ( splitpair[0] == "Type" )
              signal.Type = Convert.ToInt32( splitpair[1] );

            else if ( splitpair[0] == "Connect" ) {
              // We invoke this function twice during a call to read.  
              // On the first call, we add the name of the signal to the list
              // then we invoke the function a second time, but now we will have the signal does exist to using that instead
              String connectionPoint = splitpair[1];
              // Bit 16 of Type marks the origin end and the low four bits give the usage. Type 18
              // is an origin with usage 2, and Type 3 is a destination with usage 3.
              isOrigin = Convert.ToBoolean( signal.Type & 16 );
              signal.SignalUsage = (SignalUsageType)( signal.Type & 15 );

              // Now try to find the signal if already created by a previous invocation of ReadInterconnect()
              bool foundSignal = false;
              // The Name match is exact and case-sensitive; only the first matching entry is
              // updated.
              for ( int i = 0; i < TSCTables.signalPaths.Count && ( !foundSignal ); i++ ) {
                if ( TSCTables.signalPaths[i].Name == signal.Name ) {
                  TSCTables.SignalPathDefinition tempSignal = TSCTables.signalPaths[i];
                  // A later origin for the same name replaces the earlier one. A path becomes
                  // complete once it has an origin and at least one destination, whichever arrives
                  // last.
                  if ( isOrigin ) {
                    tempSignal.OriginResource = GetSignalResource( connectionPoint );
                    tempSignal.OriginOutputName = GetSignalInOutName( connectionPoint );
                    tempSignal.Origin = connectionPoint;
                    if ( tempSignal.Destinations.Count > 0 )
                      tempSignal.IsCompletePath = true;
                  } else {
                    // Now check for multiple destination connections by checking Destination string against all others in this Signal's list
                    bool isDupEntry = false;
                    // Destinations are compared by their full connection string, so an endpoint
                    // listed twice is stored once and does not change completeness.
                    for ( int index = 0; index < tempSignal.Destinations.Count; index++ ) {
                      if ( tempSignal.Destinations[index].Destination == connectionPoint ) {
                        isDupEntry = true;
                        break;
                      }
                    }

                    // Only add to list if not a duplicate entry
                    if ( !isDupEntry ) {
                      TSCTables.SignalDestination newDest = new TSCTables.SignalDestination();
                      newDest.DestinationResource = GetSignalResource( connectionPoint );
                      newDest.DestinationInputName = GetSignalInOutName( connectionPoint );
                      newDest.Destination = connectionPoint;
                      tempSignal.Destinations.Add( newDest );

                      if ( tempSignal.Origin != null )
                        tempSignal.IsCompletePath = true;
                    }
                  }
                  // Assigning the modified value back into its list slot keeps the change in
                  // signalPaths.
                  TSCTables.signalPaths[i] = tempSignal;
                  foundSignal = true;
                  break;
                }
              }

              // Didn't find already defined signal so either create the new SIGNAL, or ADD to the already existing one.
              if ( !foundSignal ) {
                // This is the first section seen with this name, so the new entry holds a single
                // endpoint and starts incomplete; a later section with the same name can complete
                // it.
                if ( isOrigin ) {
                  signal.OriginResource = GetSignalResource( connectionPoint );
                  signal.OriginOutputName = GetSignalInOutName( connectionPoint );
                  signal.Origin = connectionPoint;
                } else {
                  TSCTables.SignalDestination dest = new TSCTables.SignalDestination();
                  dest.DestinationResource = GetSignalResource( connectionPoint );
                  dest.DestinationInputName = GetSignalInOutName( connectionPoint );
                  dest.Destination = connectionPoint;
                  signal.Destinations.Add( dest );
                }
                signal.IsCompletePath = false;
                TSCTables.signalPaths.Add( signal );
              }

              return ( true );
            }
          }
        }
      } catch ( Exception e ) {
        HandleTSCReadingException( e );
      }
      return ( false );
    }

    // Read section #8 : GPIOutput
    private bool ReadGPIOutput( StreamReader reader ) {
      TSCReadState = ProgressState.MONITOR_WALLS;
      try {
				String currentLine;
				String[] splitpair;
        int interfaceIdx, commIdx;
				TSCTables.GPIOutputDefinition entry = new TSCTables.GPIOutputDefinition();

				// TVar closes the section; Name, Port, Base, Size and Control lines before it are
				// stored with the output.
				while ( !cancelFlag && !reader.EndOfStream )
				{
					currentLine = reader.ReadLine();
					int equalSignPos = currentLine.IndexOf( '=' );
					if ( equalSignPos > 0 )
					{
						splitpair = new String[2];
						splitpair[0] = currentLine.Substring( 0 , equalSignPos );
						splitpair[1] = currentLine.Substring( equalSignPos + 1 );
					}
					else
						splitpair = null;

					if ( splitpair != null )
					{
						if ( splitpair[0] == "Name" )
							entry.Name = splitpair[1];

						else if ( splitpair[0] == "Port" )
						{
							String[] interfaceCommIdxs = splitpair[1].Split( ' ' );
							// Port values are used as given, with no +1 shift unlike Resource
							// devices and GPI inputs, so "2 3" stores interface 2 and COM 3,
							// checked against 0-55 and 0-11.
							if ( interfaceCommIdxs.Length == 2 )
							{
								// OLD: The Tally config file used a 1-based offset from the Interface address
								// NEW: No +1 offset
								interfaceIdx = Convert.ToInt32( interfaceCommIdxs[0] );
								commIdx = Convert.ToInt32( interfaceCommIdxs[1] );
								entry.Port.InterfaceIdx = interfaceIdx;
								entry.Port.CommPortIdx = commIdx;

								if ( entry.Port.InterfaceIdx < 0 || entry.Port.InterfaceIdx > 55 )
									throw new Exception( "Invalid Interface # not in range between 0-55 for GPI Output " + entry.Name );

								if ( entry.Port.CommPortIdx < 0 || entry.Port.CommPortIdx > 11 )
									throw new Exception( "Invalid COM port not in range between 0-11 for GPI Output " + entry.Name );
							}
							else
							{
								throw new Exception( "Invalid # of Port values (expecting 2) in TSC file for GPI Output " + entry.Name );
							}
						}

						else if ( splitpair[0] == "Base" )
							entry.Port.BaseAddress = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Size" )
							entry.Port.Size = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Control" )
							entry.Control = splitpair[1];

						else if ( splitpair[0] == "TVar" )
						{
							entry.TVar = Convert.ToInt32( splitpair[1] );
							TSCTables.gpiOutputs.Add( entry );
							return ( true );
						}
					}
				}
			}
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			return ( false );
		}

		// Read section #9 : GPIInput
    private bool ReadGPIInput(StreamReader reader, int numEntries)
    {
      TSCReadState = ProgressState.GPIINPUT;
      try
      {
				String currentLine;
				String[] splitpair;
				int currentEntry;

				// Unlike the other readers, this one reads exactly numEntries lines, using the
				// GPIInputs count from [Total], so that count must appear before this section; a
				// count of 0 reads nothing. Each line whose key starts with Base adds one input,
				// and other lines still use up one of the count.
				for ( currentEntry = 0; currentEntry < numEntries; currentEntry++ )
				{
					TSCTables.GPIInputDefinition entry = new TSCTables.GPIInputDefinition();

					if ( !cancelFlag && !reader.EndOfStream )
					{
						currentLine = reader.ReadLine();
						int equalSignPos = currentLine.IndexOf( '=' );
						if ( equalSignPos > 0 )
						{
							splitpair = new String[2];
							splitpair[0] = currentLine.Substring( 0 , equalSignPos );
							splitpair[1] = currentLine.Substring( equalSignPos + 1 );
						}
						else
							splitpair = null;

						if ( splitpair != null )
						{
							if ( splitpair[0].StartsWith( "Base" ) )
							{
								// The key suffix after Base, such as 7 in Base7, is used only in
								// error messages.
								String indexStr = splitpair[0].Substring( 4 );
								String[] interfaceCommBaseValues = splitpair[1].Split( ' ' );
								// Three values are expected: interface, COM and base address. The
								// interface is shifted up by one, so "0 2 16" gives InterfaceIdx
								// 1, COM 2 and base 16, and the interface check accepts file
								// values from -1 to 54.
								if ( interfaceCommBaseValues.Length == 3 )
								{
                  // The Tally config file uses a 1-based offset from the Interface address
                  entry.Port.InterfaceIdx = Convert.ToInt32( interfaceCommBaseValues[0] ) + 1;
                  
									entry.Port.CommPortIdx = Convert.ToInt32( interfaceCommBaseValues[1] );
									entry.Port.BaseAddress = Convert.ToInt32( interfaceCommBaseValues[2] );

									if ( entry.Port.InterfaceIdx < 0 || entry.Port.InterfaceIdx > 55 )
										throw new Exception( "Invalid Interface # not in range between 0-55 for GPI Input #" + indexStr );

									if ( entry.Port.CommPortIdx < 0 || entry.Port.CommPortIdx > 11 )
										throw new Exception( "Invalid COM port not in range between 0-11 for GPI Input #" + indexStr );
								}
								else
								{
									throw new Exception( "Invalid # of Port values (expecting 3) in TSC file for GPI Input #" + indexStr );
								}

								TSCTables.gpiInputs.Add( entry );
							}
						}
					}
				}
				// Returns true after the counted iterations unless a cancel arrived. If the stream
				// ends early, the remaining iterations read nothing and the method still returns
				// true.
				return ( !cancelFlag );
			}
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			// False is returned on cancel or once an error is reported.
			return ( false );
		}

    /// <summary>
    /// Returns true only when the main loop reaches end of file with every section reader
    /// succeeding. Failure, cancel, or a section that hits end of stream before its closing key all
    /// return false; the Finished event carries the finer status.
    /// </summary>
    public bool ReadTSCConfigFile( String file ) {
      String currentLine;
      String currentSection = null;
      String[] splitpair;
      int numDisplayUnits = 0;
      int numResourceDevices = 0;
      int numResourceIO = 0;
      int numResourceOutputs = 0;
      int numSignals = 0;
      int numGPIOutput = 0;
      int numGPIInput = 0;
      int numTVars = 0;
      int numSignalsRead = 0;
      // Holds the name from the latest NVar line until the following VVar line supplies the
      // control and stores it.
      TSCTables.VariableControlDefinition tempVar = new TSCTables.VariableControlDefinition();
      bool keepReading = true;

      // Show progress bar form while we read TSC data
      frmTallySystem.progressForm.SetFileTitle(file);
      Trace.Write( "Clearing existing TSC configuration..." );
      // The tables are cleared up front, so a failed read keeps whatever was parsed before the
      // error, while a cancelled read is cleared again in finally.
      TSCTables.ClearTSCData();

      Trace.Write( "Reading from " + file );
      ReadStatus returnStatus; 

      try {
        using ( StreamReader reader = new StreamReader( file ) ) {

        while ( keepReading && !reader.EndOfStream ) {
          currentLine = reader.ReadLine();
          // A header is any line wrapped in brackets, and the text inside it selects the reader.
          // After that reader returns, non-header lines are ignored unless the current section is
          // Total.
          if ( currentLine.StartsWith( "[" ) && currentLine.EndsWith( "]" ) ) {
            currentSection = currentLine.Substring( 1 , currentLine.Length - 2 );
            Trace.Write( "Reading section " + currentSection );
            // Sections are matched by prefix, so a header such as Unit5 selects ReadDisplayUnit.
            // ResourceItem and ResourceOutput are tested before Resource because they also start
            // with Resource; moving that branch up would send them to ReadResourceDevice.
            if ( currentSection.StartsWith( "Unit" ) )
            {
              keepReading = ReadDisplayUnit( reader );
              UpdateProgressDisplay( ProgressState.DISPLAY_UNIT, TSCTables.displayUnits.Count, numDisplayUnits );
            }
            else if ( currentSection.StartsWith( "Layout" ) )
            {
              keepReading = ReadMonitorWall( reader );
              // [Total] has no wall count, so the number of walls read so far is passed as both
              // the current and total values.
              UpdateProgressDisplay( ProgressState.MONITOR_WALLS, TSCTables.monitorWalls.Count, TSCTables.monitorWalls.Count );
            }
            else if ( currentSection.StartsWith( "ResourceItem" ) )
            {
              keepReading = ReadResourceItem( reader );
              UpdateProgressDisplay( ProgressState.RESOURCE_ITEM_NAME, TSCTables.resourceItems.Count, numResourceIO );
            }
            else if ( currentSection.StartsWith( "ResourceOutput" ) )
            {
              keepReading = ReadResourceOutput( reader );
              UpdateProgressDisplay( ProgressState.RESOURCE_OUTPUT_CONTROL, TSCTables.resourceOutputs.Count, numResourceOutputs );
            }
            else if ( currentSection.StartsWith( "Resource" ) )
            {
              keepReading = ReadResourceDevice( reader );
              UpdateProgressDisplay( ProgressState.RESOURCE_DEVICE, TSCTables.resourceDevices.Count, numResourceDevices );
            }
            else if ( currentSection.StartsWith( "Signal" ) )
            {
              keepReading = ReadInterconnect( reader );
              // Signals with the same name merge into one table entry, so progress counts sections
              // read rather than entries stored.
              ++numSignalsRead;
              UpdateProgressDisplay( ProgressState.INTERCONNECT, numSignalsRead, numSignals );
            }
            else if ( currentSection.StartsWith( "GPIOutput" ) )
            {
              keepReading = ReadGPIOutput( reader );
              UpdateProgressDisplay( ProgressState.GPIOUT, TSCTables.gpiOutputs.Count, numGPIOutput );
            }
            else if ( currentSection.StartsWith("GPIInput"))
            {
              keepReading = ReadGPIInput(reader, numGPIInput);
              UpdateProgressDisplay(ProgressState.GPIINPUT, TSCTables.gpiInputs.Count, numGPIInput);
            }

            else if (currentSection == "Total") {
              // do nothing
            }
            else
              Trace.Write( "TSCReader: Unrecognized section " + currentSection );
          }
          else {
            int equalSignPos = currentLine.IndexOf( '=' );
            if ( equalSignPos > 0 ) {
              splitpair = new String[2];
              splitpair[0] = currentLine.Substring( 0 , equalSignPos );
              splitpair[1] = currentLine.Substring( equalSignPos + 1 );
            } else
              splitpair = null;

            if ( splitpair != null ) {
              // Process [Total] section
              if ( currentSection == "Total" ) {
                if ( splitpair[0] == "Units" ) {
                  numDisplayUnits = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# display units:" + numDisplayUnits.ToString() );
                } else if ( splitpair[0] == "Resources" ) {
                  numResourceDevices = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# resource devices: " + numResourceDevices.ToString() );
                } else if ( splitpair[0] == "ResourceItems" ) {
                  numResourceIO = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# resource IO items: " + numResourceIO.ToString() );
                } else if ( splitpair[0] == "ResourceOutputs" ) {
                  numResourceOutputs = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# resource outputs: " + numResourceOutputs.ToString() );
                } else if ( splitpair[0] == "Signals" ) {
                  numSignals = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# signals: " + numSignals.ToString() );
                } else if ( splitpair[0] == "GPIOutputs" ) {
                  numGPIOutput = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# GPI outputs: " + numGPIOutput.ToString() );
                } else if (splitpair[0] == "GPIInputs") {
                  numGPIInput = Convert.ToInt32(splitpair[1]);
                  Trace.Write("# GPI input entries: " + numGPIInput.ToString());
                } else if ( splitpair[0] == "TVar" ) {
                  numTVars = Convert.ToInt32( splitpair[1] );
                  Trace.Write( "# subroutines: " + numTVars.ToString() );
                } else if ( splitpair[0].StartsWith( "NVar" ) ) {
                  // NVar and VVar pair up by file order: NVar starts a new variable with its name,
                  // and the next VVar adds it with its control. Key suffixes are not compared.
                  tempVar = new TSCTables.VariableControlDefinition();
                  tempVar.Name = splitpair[1];
                } else if ( splitpair[0].StartsWith( "VVar" ) ) {
                  tempVar.Control = splitpair[1];
                  TSCTables.variableControl.Add( tempVar );
                } else
                  Trace.Write( "TSCReader: Unrecognized pair/value " + splitpair[0] + ", " + splitpair[1] );
              }
            }
          }
        }
        }
      } catch ( Exception e ) {
        // Errors outside the section readers, such as a file that cannot be opened or a [Total]
        // count that is not a number, are traced without a message box.
        Trace.WriteException( e );
        failedFlag = true;
        keepReading = false;
        returnStatus = ReadStatus.FAILED;
      } finally {
        // Determine our return status code (to indicate how the process finished)
        if ( cancelFlag ) {
          Trace.Write( "TSC Reader processing cancelled." );

          // For now clear out any data read from the file
          Trace.Write( "Flushing data tables" );
          TSCTables.ClearTSCData();

          keepReading = (false);
          returnStatus = ReadStatus.CANCELLED;
        } else if ( failedFlag )
          returnStatus = ReadStatus.FAILED;
        else
          returnStatus = ReadStatus.FINISHED;

        // Fire Finished event if registered.
        TSCReaderEventArgs eventArgs = new TSCReaderEventArgs( returnStatus );
        OnTSCReaderEnd( eventArgs );
      }

      // Successful terminate return True
      return ( keepReading );
    }


		// Read section #10 : Unit Assignments
		public bool ReadDisplayUnit( StreamReader reader )
		{
      // Keys may come in any order, except that Port must come before Type because Type reads the
      // held Port values. Layout closes the section and adds the unit.
      TSCReadState = ProgressState.DISPLAY_UNIT;
      String currentLine;
      String[] splitpair;
      // Stays empty until a Port line appears. A Type line that needs the values before then
      // indexes this empty array, throws, and fails the unit.
      String[] interfaceCommBase = new String[0]; // to store our interface/com/base values if encountered and the config uses this format

      try {
				TSCTables.DisplayUnitDefinition entry = new TSCTables.DisplayUnitDefinition();
				// The three sections are created up front so that Control, Format, Lock and TVar
				// keys can fill them in any order.
				entry.Section = new TSCTables.SectionDefinition[3];
				for ( int i = 0; i < 3; i++ )
					entry.Section[i] = new TSCTables.SectionDefinition();

				while ( !cancelFlag && !reader.EndOfStream )
				{
					currentLine = reader.ReadLine();
					int equalSignPos = currentLine.IndexOf( '=' );
					if ( equalSignPos > 0 )
					{
						splitpair = new String[2];
						splitpair[0] = currentLine.Substring( 0 , equalSignPos );
						splitpair[1] = currentLine.Substring( equalSignPos + 1 );
					}
					else
						splitpair = null;

					if ( splitpair != null )
					{
						if ( splitpair[0] == "Name" )
							entry.Name = splitpair[1];

						else if ( splitpair[0] == "Serial" )
							entry.Serial = splitpair[1];

						else if ( splitpair[0] == "Port" )
						{
							// Holds two space-separated values: the interface index, then either a
							// COM index or an eight-digit hex IP address, as chosen later by the
							// device template.
							interfaceCommBase = splitpair[1].Split( ' ' ); // hold onto interface/com/base until we process the remaining stuff
							if ( !( interfaceCommBase.Length == 2 ) )
							{
								throw new Exception( "Invalid # of Port values (expecting 2) in TSC file for Display Unit " + entry.Name );
							}
						}

						else if ( splitpair[0] == "Type" )
						{
							entry.Type = (StatusDeviceTypes)Convert.ToInt32( splitpair[1] );

							// An unknown type is only traced, leaving the port unset, and reading
							// continues with the next line.
							StatusDeviceTemplate.StatusDeviceInfo statusTemplate = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfo( entry.Type );
							if ( statusTemplate != null )
							{
								// PRV_MON8 hardcode Interface/Comm in case the status device is an associated device
								if (statusTemplate.IsAssociatedWithScreenDevice)
								{
									// Devices tied to a screen device ignore the Port values and
									// always get interface 1 and COM 0.
									entry.Port.InterfaceIdx = 1;
									entry.Port.CommPortIdx = 0;
								}
								else
								{
									// No +1 shift is applied here; the file value is used as is
									// and must be in 0-55.
									entry.Port.InterfaceIdx = Convert.ToInt32( interfaceCommBase[0] );
									if ( entry.Port.InterfaceIdx < 0 || entry.Port.InterfaceIdx > 55 )
									{
										throw new Exception( "Invalid Interface # not in range between 0-55 for Display Unit " + entry.Name );
									}

									statusTemplate = frmTallySystem.mainFormControl.GetStatusDeviceLibrary().GetStatusDeviceInfo( entry.Type );
									if ( statusTemplate == null )
									{
										frmTallySystem.mainFormControl.BringIntoFocus(); // Bring our form back to front if possible

										// Get rid of progress bar form if open
										frmTallySystem.progressForm.HideProgressForm();

										MessageBox.Show( "Unrecognized status device type " + ( (int)entry.Type ).ToString() + ".  Device not found in StatusDevices.xml" , "Display Unit " + entry.Name , MessageBoxButtons.OK , MessageBoxIcon.Hand );
										frmTallySystem.progressForm.ShowProgressForm();
										Trace.Write( "Unrecognized status device type " + ( (int)entry.Type ).ToString() + ".  Device not found in StatusDevices.xml" );
									}
									else if ( statusTemplate.Port != null && statusTemplate.Port.UseTCPIP )
									{
										// TCP/IP units store COM index 1 and take the IP from the
										// second Port value, so "3 C0A80001" gives interface 3 and
										// octets 192, 168, 0, 1.
										entry.Port.CommPortIdx = 1;

										if ( !( interfaceCommBase[1].Length == 8 ) ) // verify we found IP addr
										{
											// Get rid of progress bar form if open
											frmTallySystem.mainFormControl.BringIntoFocus(); // Bring our form back to front if possible
											frmTallySystem.progressForm.HideProgressForm();

											MessageBox.Show( "Invalid length for IP address (expecting 8) in TSC file." , "Display Unit " + entry.Name , MessageBoxButtons.OK , MessageBoxIcon.Hand );
											frmTallySystem.progressForm.ShowProgressForm();
											// Shows its own message and restores the progress
											// form, then throws so the unit fails through the
											// common handler.
											throw new Exception( "Invalid length for IP address (expecting 8) for Display Unit " + entry.Name );
										}
										Int16 oct1 = Int16.Parse( interfaceCommBase[1].Substring( 0 , 2 ) , System.Globalization.NumberStyles.HexNumber );
										Int16 oct2 = Int16.Parse( interfaceCommBase[1].Substring( 2 , 2 ) , System.Globalization.NumberStyles.HexNumber );
										Int16 oct3 = Int16.Parse( interfaceCommBase[1].Substring( 4 , 2 ) , System.Globalization.NumberStyles.HexNumber );
										Int16 oct4 = Int16.Parse( interfaceCommBase[1].Substring( 6 , 2 ) , System.Globalization.NumberStyles.HexNumber );
										entry.Port.IP1.octet1 = oct1;
										entry.Port.IP1.octet2 = oct2;
										entry.Port.IP1.octet3 = oct3;
										entry.Port.IP1.octet4 = oct4;
									}
									else
									{
										// For other units, the second value is a 0-based COM index
										// in 0-11.
										entry.Port.CommPortIdx = Convert.ToInt32( interfaceCommBase[1] );
										if ( entry.Port.CommPortIdx < 0 || entry.Port.CommPortIdx > 11 )
										{
											throw new Exception( "Invalid COM port not in range between 0-11 for Display Unit " + entry.Name );
										}
									}
								}
							}
							else
							{
								Trace.Write( "ReadDisplayUnit: Unrecognized status device type " + entry.Type.ToString() );
							}
						}

						else if ( splitpair[0] == "Base" )
							entry.AddressBase = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Size" )
							entry.Size = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Intensity" )
							entry.Intensity = Convert.ToInt32( splitpair[1] );

						else if ( splitpair[0] == "Start" )
						{
							String[] starts = splitpair[1].Split( ' ' );
							if ( starts.Length == 3 )
							{
								// Start and Width each need exactly three values, one per section.
								// A new array is made each time, so a repeated key keeps only its
								// last line.
								entry.SectionStart = new int[3];
								entry.SectionStart[0] = Convert.ToInt32( starts[0] );
								entry.SectionStart[1] = Convert.ToInt32( starts[1] );
								entry.SectionStart[2] = Convert.ToInt32( starts[2] );
							}
							else
								throw new Exception( "Invalid # of Start values.  Required 3 but only found " + starts.Length.ToString() + " for Display Unit " + entry.Name );
						}

						else if ( splitpair[0] == "Width" )
						{
							String[] widths = splitpair[1].Split( ' ' );
							if ( widths.Length == 3 )
							{
								entry.SectionWidth = new int[3];
								entry.SectionWidth[0] = Convert.ToInt32( widths[0] );
								entry.SectionWidth[1] = Convert.ToInt32( widths[1] );
								entry.SectionWidth[2] = Convert.ToInt32( widths[2] );
							}
							else
								throw new Exception( "Invalid # of Width values.  Required 3 but only found " + widths.Length.ToString() + " for Display Unit " + entry.Name );
						}

						else if ( splitpair[0].StartsWith( "Control" ) )
						{
							// The digits after the key name pick one of three sections, counted
							// from 1, so Control2 writes Section[1]. A suffix outside 1-3 or one
							// that is not a number fails the read; Format, Lock and TVar below
							// follow the same rule.
							int sectionIdx = Convert.ToInt32( splitpair[0].Substring( 7 ) );
							if ( sectionIdx < 1 || sectionIdx > 3 )
								throw new Exception( "Invalid section# specified for " + splitpair[0] );

							entry.Section[sectionIdx - 1].Control = splitpair[1];
						}

						else if ( splitpair[0].StartsWith( "Format" ) )
						{
							int sectionIdx = Convert.ToInt32( splitpair[0].Substring( 6 ) );
							if ( sectionIdx < 1 || sectionIdx > 3 )
								throw new Exception( "Invalid section# specified for " + splitpair[0] );

							entry.Section[sectionIdx - 1].Format = Convert.ToInt32( splitpair[1] );
						}

						else if ( splitpair[0].StartsWith( "Lock" ) )
						{
							int sectionIdx = Convert.ToInt32( splitpair[0].Substring( 4 ) );
							if ( sectionIdx < 1 || sectionIdx > 3 )
								throw new Exception( "Invalid section# specified for " + splitpair[0] );

							// The Lock value is read as an integer, and any nonzero value locks
							// the section, so Lock1=1 sets Section[0].Locked.
							entry.Section[sectionIdx - 1].Locked = Convert.ToBoolean( Convert.ToInt32( splitpair[1] ) );
						}

						else if ( splitpair[0].StartsWith( "TVar" ) )
						{
							int sectionIdx = Convert.ToInt32( splitpair[0].Substring( 4 ) );
							if ( sectionIdx < 1 || sectionIdx > 3 )
								throw new Exception( "Invalid section# specified for " + splitpair[0] );

							entry.Section[sectionIdx - 1].TVar = Convert.ToInt32( splitpair[1] );

						}

						else if ( splitpair[0] == "Layout" )
						{
							String[] layout = splitpair[1].Split( ' ' );
							if ( layout.Length == 5 )
							{
								// This only warns: the index is stored even when it is higher than
								// the number of walls read so far. Because walls are counted as
								// they are read, Layout sections placed later in the file also
								// trigger the warning; with two walls read, index 3 warns.
								if ( Convert.ToInt32( layout[0] ) > TSCTables.monitorWalls.Count )
									Trace.Write( "Warning: Display unit " + entry.Name + " is on a monitor wall which has not been defined in the TSC file!" );

								entry.Layout.LayoutIndex = Convert.ToInt32( layout[0] );
								entry.Layout.X = Convert.ToInt32( layout[1] );
								entry.Layout.Y = Convert.ToInt32( layout[2] );
								entry.Layout.RackUnits = Convert.ToInt32( layout[3] );
								entry.Layout.RelativePos = Convert.ToInt32( layout[4] );

								// Layout is the closing key, so the unit is added only after all
								// five layout values parse.
								TSCTables.displayUnits.Add( entry );
								return ( true );
							}
							else
								throw new Exception( "Invalid # of Layout values (expecting 5) in TSC file for Display Unit " + entry.Name );
						}
					}
				}
			}
      catch ( Exception e )
      {
        HandleTSCReadingException( e );
      }
			return ( false );

		}
	}
}
