using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Tao.Platform.Windows;
using TELNONIX.Boards;
using TELNONIX.Forms;
using TELNONIX.Geometry;
using TELNONIX.Net;
using Xunit;

namespace TELNONIX.Tests
{
	/// <summary>
	/// The windows, opened on the X display.
	/// </summary>
	public class WindowTests
	{
		private static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void TheWinnerDialogShowsItsImageAndName()
		{
			Winner w = new Winner("Ann");
			PictureBox picture = (PictureBox)Find(w, "pictureBox1");
			Assert.Equal(250, picture.Image.Width);
			Assert.Equal(31, picture.Image.Height);
			Assert.Equal("Ann", Find(w, "labelName").Text);
			w.Dispose();
		}

		[Fact]
		public void TheMainWindowPicksHostsAndDisconnects()
		{
			MainForm form = new MainForm();
			form.Show();
			for (int i = 0; i < 30; i++)
				Game.Pump();

			// The camera looks at tile (4, 4); it lies on top at the centre of the view.
			Control view = Find(form, "glControl");
			Assert.IsType<SimpleOpenGlControl>(view);
			ArrayList picked = form.Pick(view.Width / 2, view.Height / 2);
			Tile t = (Tile)picked[picked.Count - 1];
			Assert.Equal(4, t.X);
			Assert.Equal(4, t.Y);

			// Host Game on a free port, then a second player joins.
			int port = Game.FreePort();
			Find(form, "textPort").Text = port.ToString();
			Find(form, "textName").Text = "Ann";
			form.Menu.MenuItems[0].MenuItems[0].PerformClick();
			StatusBar status = (StatusBar)Find(form, "statusBar1");
			// The host's name has reached the server: the shown board's first pawn (by its pick
			// name) learns it, or the log names the player when the name came first.
			for (int i = 0; i < 500 && ((Pawn)Namestack.al[1]).Name != "Ann" && Find(form, "textLog").Text.IndexOf("Ann logged on") < 0; i++)
				Game.Pump();
			Recorder events = new Recorder();
			Client other = new Client("Bob", new Board2());
			other.EventHandler += new Client.ClientEventHandler(events.OnClientEvent);
			other.Connect(new IPEndPoint(IPAddress.Loopback, port));
			for (int i = 0; i < 500 && status.Panels[0].Text != "Ann's turn"; i++)
				Game.Pump();
			Assert.Equal("Server Online.", status.Panels[2].Text);
			Assert.Equal("Ann's turn", status.Panels[0].Text);
			Assert.Equal(2, other.PlayerNumber);

			// Disconnect stops the server; the other player is told.
			form.Menu.MenuItems[0].MenuItems[2].PerformClick();
			for (int i = 0; i < 500 && !(events.Said("Disconnected.") && status.Panels[2].Text == "Server Offline."); i++)
				Game.Pump();
			Assert.True(events.Said("Disconnected."));
			Assert.Equal("Server Offline.", status.Panels[2].Text);

			// Help > About shows the About dialog; a timer closes it.
			aboutShown = false;
			Timer closer = new Timer();
			closer.Interval = 200;
			closer.Tick += new EventHandler(CloseAbout);
			closer.Start();
			form.Menu.MenuItems[1].MenuItems[0].PerformClick();
			closer.Stop();
			Assert.True(aboutShown);
			form.Close();
		}

		private bool aboutShown;

		private void CloseAbout(object sender, EventArgs e)
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f is AboutForm)
				{
					aboutShown = true;
					f.Close();
					return;
				}
			}
		}

		[Fact]
		public void AJoiningWindowLooksFromItsOwnSide()
		{
			int port = Game.FreePort();
			TestServer server = new TestServer(new Board2());
			server.Port = port;
			server.Listen(Int32.MaxValue);
			Client first = new Client("Ann", new Board2());
			first.Connect(new IPEndPoint(IPAddress.Loopback, port));
			for (int i = 0; i < 500 && !(server.UserOf(1) != null && server.UserOf(1).name == "Ann"); i++)
				Game.Pump();

			MainForm form = new MainForm();
			form.Show();
			Find(form, "textPort").Text = port.ToString();
			form.Menu.MenuItems[0].MenuItems[1].PerformClick();
			StatusBar status = (StatusBar)Find(form, "statusBar1");
			for (int i = 0; i < 500 && status.Panels[0].Text != "Ann's turn"; i++)
				Game.Pump();
			// The camera glides over to player 2's side: the row nearest the bottom of the view
			// is now the far row, y 8.
			for (int i = 0; i < 100; i++)
				Game.Pump();
			Control view = Find(form, "glControl");
			ArrayList picked = form.Pick(view.Width / 2 + view.Width / 10, view.Height * 3 / 4);
			Tile t = (Tile)picked[picked.Count - 1];
			Assert.True(t.Y >= 6, "tile " + t.X + ", " + t.Y);

			form.Close();
			server.StopListening();
			server.DisconnectAllUsers();

			// A glide in steps that do not add up to one ends on its place, and the next glide
			// starts from there.
			Camera camera = new Camera(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f);
			camera.MoveTo(10f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f);
			while (camera.MoveTowardDestination(0.3f)) { }
			Assert.Equal(10f, camera.Pos.Eye.X, 3);
			camera.MoveTo(20f, 0f, 0f);
			camera.MoveTowardDestination(0.5f);
			Assert.Equal(15f, camera.Pos.Eye.X, 3);
		}
	}
}
