namespace TELNONIX {
	public class CameraSettings {
		public TELNONIX.Geometry.Point3Df Eye = new TELNONIX.Geometry.Point3Df();
		public TELNONIX.Geometry.Point3Df At = new TELNONIX.Geometry.Point3Df();
		public TELNONIX.Geometry.Point3Df Up = new TELNONIX.Geometry.Point3Df();

		/// <summary>
		/// Takes B's eye, target and up into this instance. MoveTo relies on this to snapshot Pos
		/// as the new start.
		/// </summary>
		public void Clone(CameraSettings B) 
		{
			Eye.Clone(B.Eye);
			At.Clone(B.At);
			Up.Clone(B.Up);
		}
	}

	/// <summary>
	/// Moves between viewpoints by blending Source toward Dest into Pos as Alpha goes from 0 to 1.
	/// </summary>
	public class Camera {
		public bool Moving = false;
		public bool isMoving;
		public CameraSettings Source;
		public CameraSettings Pos;
		public CameraSettings Dest;
		public float Alpha;
		public CameraSettings[] paths;
		public bool followPath;
		public bool pathLoops;
		

		/// <summary>
		/// All three settings start equal, so the view stays still until a MoveTo sets a new Dest.
		/// </summary>
		public Camera(float eyex,float eyey,float eyez,
			float atx, float aty, float atz,
			float upx,float upy,float upz) 
		{
			Source = new CameraSettings();
			Pos = new CameraSettings();
			Dest = new CameraSettings();
			Source.Eye.X = eyex; Source.Eye.Y = eyey; Source.Eye.Z = eyez;
			Source.At.X = atx; Source.At.Y = aty; Source.At.Z = atz;
			Source.Up.X = upx; Source.Up.Y = upy; Source.Up.Z = upz;

			Dest.Eye.X = eyex; Dest.Eye.Y = eyey; Dest.Eye.Z = eyez;
			Dest.At.X = atx; Dest.At.Y = aty; Dest.At.Z = atz;
			Dest.Up.X = upx; Dest.Up.Y = upy; Dest.Up.Z = upz;

			Pos.Eye.X = eyex; Pos.Eye.Y = eyey; Pos.Eye.Z = eyez;
			Pos.At.X = atx; Pos.At.Y = aty; Pos.At.Z = atz;
			Pos.Up.X = upx; Pos.Up.Y = upy; Pos.Up.Z = upz;
			
			Alpha = 0;
		}
		/// <summary>
		/// Only the eye target changes; Dest.At and Dest.Up keep their values, and the move starts
		/// from the current Pos.
		/// </summary>
		public void MoveTo(float eyex,float eyey,float eyez) {
			Source.Clone(Pos);
			Dest.Eye.X = eyex; Dest.Eye.Y = eyey; Dest.Eye.Z = eyez;
			Alpha = 0;
			Moving = true;
		}

		public void MoveTo(
			float eyex,float eyey,float eyez,
			float atx, float aty, float atz,
			float upx,float upy,float upz) 
		{
			// Starting from the current Pos rather than the old Source keeps a move begun
			// mid-flight from jumping.
			Source.Clone(Pos);
			Dest.Eye.X = eyex; Dest.Eye.Y = eyey; Dest.Eye.Z = eyez;
			Dest.At.X = atx; Dest.At.Y = aty; Dest.At.Z = atz;
			Dest.Up.X = upx; Dest.Up.Y = upy; Dest.Up.Z = upz;

			Alpha = 0;
			Moving = true;
		}

		/// <summary>
		/// Returns true on every step that moved Pos, including the one that ends the move.
		/// Example: factor 0.3 gives Alpha 0.3, 0.6 and 0.9, then 1 on the fourth call, which
		/// clears Moving and leaves Pos on Dest.
		/// </summary>
		public bool MoveTowardDestination(float factor) 
		{
			if (Moving) {
				Alpha += factor;
				if (Alpha >= 1) { Alpha = 1; Moving = false; }
				float A = Alpha;
				Pos.Eye.X = (1-A)*Source.Eye.X + A*Dest.Eye.X;
				Pos.Eye.Y = (1-A)*Source.Eye.Y + A*Dest.Eye.Y;
				Pos.Eye.Z = (1-A)*Source.Eye.Z + A*Dest.Eye.Z;
				Pos.At.X = (1-A)*Source.At.X + A*Dest.At.X;
				Pos.At.Y = (1-A)*Source.At.Y + A*Dest.At.Y;
				Pos.At.Z = (1-A)*Source.At.Z + A*Dest.At.Z;
				Pos.Up.X = (1-A)*Source.Up.X + A*Dest.Up.X;
				Pos.Up.Y = (1-A)*Source.Up.Y + A*Dest.Up.Y;
				Pos.Up.Z = (1-A)*Source.Up.Z + A*Dest.Up.Z;

				return true;
			} else return false;
		}
	}

}
