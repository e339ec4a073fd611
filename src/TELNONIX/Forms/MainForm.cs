/*
 * Hosts or joins a network game, draws the board with OpenGL and turns mouse input into moves.
 * Hosting starts a Server on a Board2 of its own and then joins it through Join, while joining
 * creates a Client that plays on the shown board. Server and client events come in on other
 * threads, are passed to the window's thread by BeginInvoke and handled in HandleEvent, which
 * updates the log, status panels, camera and win dialog. Mouse presses go through Pick, which
 * draws the board again in selection mode and maps hit names back to objects through Namestack.al
 * before handing them to the client's Handle_Mouse methods. A 30 ms timer moves the pieces and
 * camera along and repaints only when something moved.
 */
namespace TELNONIX.Forms
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Seldador.Arcball;
	using Tao.OpenGl;
	using TELNONIX.Boards;
	using TELNONIX.Geometry;
	using TELNONIX.Net;
	using TELNONIX.Net.Messages;

	/// <summary>
	/// The game window: hosts or joins a game, draws the board and turns the mouse into moves.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuGame;
		private System.Windows.Forms.MenuItem menuHost;
		private System.Windows.Forms.MenuItem menuJoin;
		private System.Windows.Forms.MenuItem menuDisconnect;
		private System.Windows.Forms.MenuItem menuExit;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.Label labelServer;
		private System.Windows.Forms.TextBox textServer;
		private System.Windows.Forms.Label labelPort;
		private System.Windows.Forms.TextBox textPort;
		private System.Windows.Forms.Label labelTurn;
		private System.Windows.Forms.TextBox textTurn;
		private Tao.Platform.Windows.SimpleOpenGlControl glControl;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.TextBox textLog;
		private System.Windows.Forms.TextBox textInput;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.StatusBarPanel statusBarPanel3;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The board this window shows and its client plays on.
		/// </summary>
		private Board2 board = new Board2();
		/// <summary>
		/// Non-null only while this window hosts a game; Disconnect stops it.
		/// </summary>
		private Server server = null;
		/// <summary>
		/// Null while not connected; the handlers below test it before using the client or its
		/// player.
		/// </summary>
		private Client client = null;
		/// <summary>
		/// Dragging lasts from a left click the client accepted until the left button is released.
		/// </summary>
		private MouseMode mouseMode = MouseMode.None;

		/// <summary>
		/// Starts on player 1's side, looking at the board's centre.
		/// </summary>
		private Camera camera = new Camera(5.5f, -9f, 13f, 5.5f, 5.5f, 0f, 0f, 0f, 1f);
		private Arcball arcball = new Arcball(640f, 480f);
		/// <summary>
		/// lastRotation is the board's turn when a right drag starts, thisRotation that turn with
		/// the drag applied, and transform its 4x4 form that SetupView multiplies in.
		/// </summary>
		private Matrix3fT lastRotation = new Matrix3fT();
		private Matrix3fT thisRotation = new Matrix3fT();
		private Matrix4fT transform = new Matrix4fT();

		/// <summary>
		/// Signature used with BeginInvoke to run HandleEvent on the window's thread.
		/// </summary>
		private delegate void MessageHandler(object sender, object message);

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Identity rotations make the first paint unturned and give the first arcball drag a
			// base to compose onto.
			lastRotation.LoadIdentity();
			thisRotation.LoadIdentity();
			transform.LoadIdentity();
			// The GL context must exist before glControl_Paint or Pick issue GL calls.
			glControl.InitializeContexts();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuGame = new System.Windows.Forms.MenuItem();
			this.menuHost = new System.Windows.Forms.MenuItem();
			this.menuJoin = new System.Windows.Forms.MenuItem();
			this.menuDisconnect = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelName = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.labelServer = new System.Windows.Forms.Label();
			this.textServer = new System.Windows.Forms.TextBox();
			this.labelPort = new System.Windows.Forms.Label();
			this.textPort = new System.Windows.Forms.TextBox();
			this.labelTurn = new System.Windows.Forms.Label();
			this.textTurn = new System.Windows.Forms.TextBox();
			this.glControl = new Tao.Platform.Windows.SimpleOpenGlControl();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.textLog = new System.Windows.Forms.TextBox();
			this.textInput = new System.Windows.Forms.TextBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
			this.statusBarPanel3 = new System.Windows.Forms.StatusBarPanel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panelTop.SuspendLayout();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuGame,
				this.menuHelp});
			// 
			// menuGame
			// 
			this.menuGame.Index = 0;
			this.menuGame.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuHost,
				this.menuJoin,
				this.menuDisconnect,
				this.menuExit});
			this.menuGame.Text = "Game";
			// 
			// menuHost
			// 
			this.menuHost.Index = 0;
			this.menuHost.Text = "Host Game";
			this.menuHost.Click += new System.EventHandler(this.menuHost_Click);
			// 
			// menuJoin
			// 
			this.menuJoin.Index = 1;
			this.menuJoin.Text = "Join Game";
			this.menuJoin.Click += new System.EventHandler(this.menuJoin_Click);
			// 
			// menuDisconnect
			// 
			this.menuDisconnect.Index = 2;
			this.menuDisconnect.Text = "Disconnect";
			this.menuDisconnect.Click += new System.EventHandler(this.menuDisconnect_Click);
			// 
			// menuExit
			// 
			this.menuExit.Index = 3;
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 1;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.menuAbout});
			this.menuHelp.Text = "Help";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.labelName);
			this.panelTop.Controls.Add(this.textName);
			this.panelTop.Controls.Add(this.labelServer);
			this.panelTop.Controls.Add(this.textServer);
			this.panelTop.Controls.Add(this.labelPort);
			this.panelTop.Controls.Add(this.textPort);
			this.panelTop.Controls.Add(this.labelTurn);
			this.panelTop.Controls.Add(this.textTurn);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(720, 32);
			this.panelTop.TabIndex = 0;
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(8, 8);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(40, 20);
			this.labelName.Text = "Name:";
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(48, 5);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(120, 20);
			this.textName.TabIndex = 1;
			this.textName.Text = "Player";
			// 
			// labelServer
			// 
			this.labelServer.Location = new System.Drawing.Point(180, 8);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new System.Drawing.Size(44, 20);
			this.labelServer.Text = "Server:";
			// 
			// textServer
			// 
			this.textServer.Location = new System.Drawing.Point(224, 5);
			this.textServer.Name = "textServer";
			this.textServer.Size = new System.Drawing.Size(140, 20);
			this.textServer.TabIndex = 2;
			this.textServer.Text = "localhost";
			// 
			// labelPort
			// 
			this.labelPort.Location = new System.Drawing.Point(376, 8);
			this.labelPort.Name = "labelPort";
			this.labelPort.Size = new System.Drawing.Size(32, 20);
			this.labelPort.Text = "Port:";
			// 
			// textPort
			// 
			this.textPort.Location = new System.Drawing.Point(408, 5);
			this.textPort.Name = "textPort";
			this.textPort.Size = new System.Drawing.Size(56, 20);
			this.textPort.TabIndex = 3;
			this.textPort.Text = "8167";
			// 
			// labelTurn
			// 
			this.labelTurn.Location = new System.Drawing.Point(476, 8);
			this.labelTurn.Name = "labelTurn";
			this.labelTurn.Size = new System.Drawing.Size(84, 20);
			this.labelTurn.Text = "Turn seconds:";
			// 
			// textTurn
			// 
			this.textTurn.Location = new System.Drawing.Point(560, 5);
			this.textTurn.Name = "textTurn";
			this.textTurn.Size = new System.Drawing.Size(48, 20);
			this.textTurn.TabIndex = 4;
			this.textTurn.Text = "";
			// 
			// glControl
			// 
			this.glControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.glControl.Name = "glControl";
			this.glControl.TabIndex = 5;
			this.glControl.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl_Paint);
			this.glControl.Resize += new System.EventHandler(this.glControl_Resize);
			this.glControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.glControl_MouseDown);
			this.glControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.glControl_MouseMove);
			this.glControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.glControl_MouseUp);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.textLog);
			this.panelBottom.Controls.Add(this.textInput);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(720, 120);
			this.panelBottom.TabIndex = 6;
			// 
			// textLog
			// 
			this.textLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textLog.Multiline = true;
			this.textLog.Name = "textLog";
			this.textLog.ReadOnly = true;
			this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textLog.TabIndex = 7;
			this.textLog.Text = "";
			// 
			// textInput
			// 
			this.textInput.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.textInput.Name = "textInput";
			this.textInput.TabIndex = 8;
			this.textInput.Text = "";
			this.textInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textInput_KeyPress);
			// 
			// statusBar1
			// 
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.statusBarPanel1,
				this.statusBarPanel2,
				this.statusBarPanel3});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.TabIndex = 9;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Text = "Not connected.";
			// 
			// statusBarPanel2
			// 
			this.statusBarPanel2.Width = 120;
			// 
			// statusBarPanel3
			// 
			this.statusBarPanel3.Width = 160;
			this.statusBarPanel3.Text = "Server Offline.";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 30;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(720, 600);
			this.Controls.Add(this.glControl);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.Controls.Add(this.statusBar1);
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "Game Manager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.panelTop.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel3)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		#region Game
		/// <summary>
		/// Starts a server on a board of its own at the window's port and turn limit, then joins
		/// it as player 1.
		/// </summary>
		private void menuHost_Click(object sender, System.EventArgs e)
		{
			// Only one connection at a time; hosting while already joined is ignored.
			if (client != null)
				return;
			try
			{
				string seconds = textTurn.Text.Trim();
				// An empty box counts as 0 and 0 means no limit: "30" gives 30, "" gives
				// Int32.MaxValue. Text that is not a number throws and is caught below.
				int limit = (seconds == "") ? 0 : Convert.ToInt32(seconds);
				if (limit == 0)
					limit = Int32.MaxValue;
				server = new Server(new Board2());
				// The server's board took the pick names over; give them back to the shown board.
				Namestack.al.Clear();
				board.UpdateNamestack();
				server.EventHandler += new Server.ServerEventHandler(server_EventHandler);
				// A bad port throws here and is caught before the window joins anything.
				server.Port = Convert.ToInt32(textPort.Text);
				server.Listen(limit);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not host: " + ex.Message);
				// Clearing server keeps Disconnect from stopping a server that failed to start.
				server = null;
				return;
			}
			// Reached only when the server started, since the catch returns.
			Join("localhost");
		}

		private void menuJoin_Click(object sender, System.EventArgs e)
		{
			if (client == null)
				Join(textServer.Text.Trim());
		}

		/// <summary>
		/// Connects a client with the player's name to an IPv4 address of host at the window's port.
		/// </summary>
		private void Join(string host)
		{
			client = new Client(textName.Text, board);
			client.EventHandler += new Client.ClientEventHandler(client_EventHandler);
			try
			{
				IPAddress address = null;
				// The first IPv4 address is used; with none, address stays null and the IPEndPoint
				// constructor throws, which is logged below.
				foreach (IPAddress a in Dns.GetHostAddresses(host))
				{
					if (a.AddressFamily == AddressFamily.InterNetwork)
					{
						address = a;
						break;
					}
				}
				client.Connect(new IPEndPoint(address, Convert.ToInt32(textPort.Text)));
			}
			catch (Exception ex)
			{
				Log("Could not connect: " + ex.Message);
				// Clearing client lets Host or Join be tried again.
				client = null;
			}
		}

		private void menuDisconnect_Click(object sender, System.EventArgs e)
		{
			Disconnect();
		}

		/// <summary>
		/// Says bye and closes the connection, stops the server when this window hosts it, and
		/// resets the board.
		/// </summary>
		private void Disconnect()
		{
			if (client != null)
			{
				// Bye is sent while the connection is still open, before it is closed.
				client.SendMessage("bye");
				client.Disconnect();
				client = null;
			}
			if (server != null)
			{
				// Listening stops before users are dropped, so nobody can join during the
				// disconnect.
				server.StopListening();
				server.DisconnectAllUsers();
				server = null;
			}
			// A drag in progress is abandoned, so a later left release does not call into a client
			// that no longer exists.
			mouseMode = MouseMode.None;
			board.ResetBoard();
			glControl.Invalidate();
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Disconnect();
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			new AboutForm().ShowDialog(this);
		}

		/// <summary>
		/// Enter sends the input line as chat.
		/// </summary>
		private void textInput_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter arrives as '\r'; marking it handled keeps the text box from processing it
			// further. Blank lines are cleared without being sent.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				if (client != null && textInput.Text.Trim() != "")
					client.SendMessage("say " + textInput.Text);
				textInput.Text = "";
			}
		}

		private void Log(string line)
		{
			textLog.AppendText(line + "\r\n");
		}

		/// <summary>
		/// Server and client events come on socket and timer threads; they are handled on this
		/// window's thread.
		/// </summary>
		private void server_EventHandler(object sender, ServerEventArgs e)
		{
			// BeginInvoke does not wait, so the socket or timer thread carries on while events
			// queue in order on the window's thread.
			BeginInvoke(new MessageHandler(HandleEvent), new object[] { sender, e.stateObject });
		}

		private void client_EventHandler(object sender, ClientEventArgs e)
		{
			BeginInvoke(new MessageHandler(HandleEvent), new object[] { sender, e.stateObject });
		}

		private void HandleEvent(object sender, object message)
		{
			// Each message type updates one part of the window; types not listed are ignored.
			if (message is Say)
				Log(((Say)message).Text);
			else if (message is LeftPanel)
				statusBarPanel1.Text = ((LeftPanel)message).Text;
			else if (message is MiddlePanel)
				statusBarPanel2.Text = ((MiddlePanel)message).Text;
			else if (message is RightPanel)
				statusBarPanel3.Text = ((RightPanel)message).Text;
			else if (message is WhoseTurn)
			{
				statusBarPanel1.Text = ((WhoseTurn)message).Name + "'s turn";
				// Each player looks from behind its own start row: player 2 from the far side.
				float side = (client != null && client.PlayerNumber == 2) ? 20f : -9f;
				// Moves only when the destination differs, so repeated turn messages do not
				// restart the glide; player 2's first message sends the eye from y = -9 to y = 20.
				if (client != null && camera.Dest.Eye.Y != side)
					camera.MoveTo(5.5f, side, 13f, 5.5f, 5.5f, 0f, 0f, 0f, 1f);
			}
			else if (message is Net.Messages.Timer)
				statusBarPanel2.Text = ((Net.Messages.Timer)message).TimeRemaining + " s";
			else if (message is UserLoggedOn)
				Log(((UserLoggedOn)message).User.name + " logged on as player " + ((UserLoggedOn)message).User.PlayerNumber + ".");
			// The hosting window hears the win from its server and its client; it shows it once.
			else if (message is Net.Messages.Winner && sender == client)
				new Winner(((Net.Messages.Winner)message).Name).ShowDialog(this);
		}
		#endregion

		#region Board view
		/// <summary>
		/// Loads the projection and the view: the camera, then the arcball's turn about the
		/// board's centre. When picking, the projection is narrowed to a few pixels around (x, y).
		/// </summary>
		private void SetupView(bool picking, int x, int y)
		{
			// The viewport is read back because gluPickMatrix needs it.
			int[] viewport = new int[4];
			Gl.glViewport(0, 0, glControl.Width, glControl.Height);
			Gl.glGetIntegerv(Gl.GL_VIEWPORT, viewport);
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			if (picking)
				Glu.gluPickMatrix(x, viewport[3] - y, 3, 3, viewport);
			// Math.Max keeps the aspect ratio from dividing by zero when the control has no
			// height.
			Glu.gluPerspective(45.0, (double)glControl.Width / Math.Max(glControl.Height, 1), 1.0, 100.0);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glLoadIdentity();
			CameraSettings p = camera.Pos;
			Glu.gluLookAt(p.Eye.X, p.Eye.Y, p.Eye.Z, p.At.X, p.At.Y, p.At.Z, p.Up.X, p.Up.Y, p.Up.Z);
			// Set after gluLookAt and before the arcball turn, so the light stays put while the
			// board turns.
			Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION, new float[] { 2f, -4f, 20f, 1f });
			// Translating to the board's centre, rotating, then translating back turns the board
			// about (5.5, 5.5) and not about the origin.
			Gl.glTranslatef(5.5f, 5.5f, 0f);
			Gl.glMultMatrixf(transform.ToGLArray);
			Gl.glTranslatef(-5.5f, -5.5f, 0f);
		}

		private void glControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// All GL state is set again on every paint; blending lets colours with alpha show
			// through.
			Gl.glClearColor(0.2f, 0.2f, 0.25f, 1f);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			Gl.glEnable(Gl.GL_LIGHTING);
			Gl.glEnable(Gl.GL_LIGHT0);
			Gl.glEnable(Gl.GL_NORMALIZE);
			Gl.glEnable(Gl.GL_COLOR_MATERIAL);
			Gl.glColorMaterial(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT_AND_DIFFUSE);
			Gl.glEnable(Gl.GL_BLEND);
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			SetupView(false, 0, 0);
			board.Draw();
		}

		/// <summary>
		/// Draws the board in selection mode around (x, y) and returns the objects hit, farthest
		/// first and nearest last.
		/// </summary>
		public ArrayList Pick(int x, int y)
		{
			// If the hits overflow 1024 ints, glRenderMode returns a negative count, the loop does
			// not run and nothing is picked.
			int[] buffer = new int[1024];
			// Pinned so the array stays put while GL writes into it until selection mode ends.
			GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			// Pick runs from mouse handlers outside Paint, so the context is made current first.
			glControl.MakeCurrent();
			Gl.glSelectBuffer(buffer.Length, pin.AddrOfPinnedObject());
			Gl.glRenderMode(Gl.GL_SELECT);
			Gl.glInitNames();
			SetupView(true, x, y);
			board.Draw();
			// Leaving selection mode returns the number of hit records written.
			int hits = Gl.glRenderMode(Gl.GL_RENDER);
			pin.Free();

			// Each hit record holds the name count, the nearest and farthest depth, then the names.
			ArrayList picked = new ArrayList();
			ArrayList depths = new ArrayList();
			int r = 0;
			for (int h = 0; h < hits; h++)
			{
				int count = buffer[r];
				uint depth = (uint)buffer[r + 1];
				if (count > 0)
				{
					int at = 0;
					// Keeps depths in descending order: with [900, 500] a hit at 700 goes to index
					// 1, giving [900, 700, 500]. A tie goes after the equal entries.
					while (at < depths.Count && (uint)depths[at] >= depth)
						at++;
					depths.Insert(at, depth);
					// The last name in the record is the innermost one pushed, the object's own
					// index in Namestack.al.
					picked.Insert(at, Namestack.al[buffer[r + 2 + count]]);
				}
				// Each record takes three header ints plus its names.
				r += 3 + count;
			}
			return picked;
		}

		private void glControl_Resize(object sender, System.EventArgs e)
		{
			// The arcball maps mouse positions against these bounds, so they follow the control's
			// size.
			arcball.SetBounds(glControl.Width, glControl.Height);
			glControl.Invalidate();
		}

		/// <summary>
		/// Left: picks up one's own pawn or wall. Right: turns a held wall, else starts turning
		/// the board.
		/// </summary>
		private void glControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && client != null && client.Player != null)
			{
				ArrayList picked = Pick(e.X, e.Y);
				// Dragging starts only when something was hit and the client accepted the click.
				if (picked.Count > 0 && client.Handle_MouseClick(e.X, e.Y, picked) == Client.ClickState.OK)
					mouseMode = MouseMode.Dragging;
			}
			// Under Mono the buttons still held come along, so a right click while dragging with
			// the left button is Left | Right.
			else if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				Wall w = (client == null) ? null : client.PickedObject as Wall;
				if (w != null)
				{
					// A held wall is turned and dragged again at the cursor so it is placed anew
					// in its new orientation.
					w.Orientation = (w.Orientation == Wall.Orientations.Horizontal) ? Wall.Orientations.Vertical : Wall.Orientations.Horizontal;
					client.Handle_MouseDrag(e.X, e.Y, Pick(e.X, e.Y));
				}
				else
				{
					// The current turn becomes the base the new drag composes onto.
					lastRotation = thisRotation;
					arcball.Click(e.X, e.Y);
				}
			}
			glControl.Invalidate();
		}

		private void glControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && arcball.MouseDown)
			{
				// The drag's rotation is applied on top of the turn from before the drag.
				thisRotation = arcball.Drag(e.X, e.Y).Get3x3RotationMatrix * lastRotation;
				transform.LoadIdentity();
				transform.SetRotationFromMatrix3f(thisRotation);
				glControl.Invalidate();
			}
			else if (client == null || client.Player == null)
				return;
			else if (e.Button == MouseButtons.Left && mouseMode == MouseMode.Dragging)
				client.Handle_MouseDrag(e.X, e.Y, Pick(e.X, e.Y));
			else if (e.Button == MouseButtons.None)
				glControl.Cursor = (client.Handle_MouseHover(e.X, e.Y, Pick(e.X, e.Y)) == Client.HoverState.OK) ? Cursors.Hand : Cursors.Default;
		}

		private void glControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a drag that began with an accepted click is ended and handed to the client.
			if (e.Button == MouseButtons.Left && mouseMode == MouseMode.Dragging)
			{
				mouseMode = MouseMode.None;
				client.Handle_MouseRelease(e.X, e.Y, Pick(e.X, e.Y));
			}
			else if (e.Button == MouseButtons.Right)
				arcball.Release();
			glControl.Invalidate();
		}

		/// <summary>
		/// Moves the pieces and the camera along and repaints when anything moved.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Movable adds the factor to a glide's Alpha on each step, so at 0.125 a glide from 0
			// to 1 takes eight ticks, about 240 ms at 30 ms.
			bool changed = board.Update(0.125f);
			if (camera.MoveTowardDestination(0.0625f))
				changed = true;
			// Repainting only on change keeps an idle window from redrawing every tick.
			if (changed)
				glControl.Invalidate();
		}
		#endregion
	}
}
