/*
 * Abstract base for line displays attached as peripherals. It holds the current and last message,
 * with one empty string per line at first, the display's line and character sizes, and an
 * out-of-service state whose changes raise start and end flags. Subclasses implement sending lines
 * and resending the last message.
 */
using RalroTix;

namespace RenleNix
{
	public	abstract	class Afficheur	: Peripherique
	{
		#region Constructeurs / Destructeurs
		public	Afficheur( int Id,string Libelle,NorreVel.Liaison Liaison,int NoStation,int NoAfficheur,bool Actif ) : base( Id,Libelle,Liaison,NoStation,Actif )
		{
			this.NoAfficheur=NoAfficheur;
			TypePeripherique=ETypePeripherique.Afficheur;
			// Field initializers run first, so these arrays get the default of 2 lines; a subclass
			// that changes nbLignesAfficheur reallocates them, as Ditel_DT_NE does.
			messageAffiche=new string[nbLignesAfficheur];
			dernierMessageAffiche=new string[nbLignesAfficheur];
			for( int i=0;i<nbLignesAfficheur; i++ )
			{
				messageAffiche[i]="";
				dernierMessageAffiche[i]="";
			}
		}
		#endregion

		#region Variables
		//Variables Publiques
		public int		NoAfficheur	{ get; protected set; }=1;
		public string[]	messageAffiche { get; protected set; }
		public string[]	dernierMessageAffiche { get; protected set; }
		public int		nbLignesAfficheur
		{
			get { return _nbLignesAfficheur; }
			protected set { _nbLignesAfficheur=value; }
		}
		public int		nbCaracteresLigneAfficheur
		{
			get { return _nbCaracteresLigneAfficheur; }
			protected set { _nbCaracteresLigneAfficheur=value; }
		}
		public bool		DebutHorsService { get; set; }
		public bool		FinHorsService { get; set; }
		public bool		horsService
		{
			get { return _horsService; }
			protected set 
			{
				// Only a real change updates the flags: going out of service sets
				// DebutHorsService, coming back sets FinHorsService, and assigning the current
				// value leaves both as they were.
				if( value!=_horsService )
				{
					if( value )
					{
						DebutHorsService=true;
						FinHorsService=false;
					}
					else
					{
						DebutHorsService=false;
						FinHorsService=true;
					}
				}
				_horsService=value;
			}
		}

		//Variables Privées
		private int		_nbLignesAfficheur			=2;
		private int		_nbCaracteresLigneAfficheur	=20;
		private bool	_horsService				=false;
		#endregion

		#region Méthodes
		//Méthodes Publiques
		public	abstract	EReponseFonction	AfficheLignes( string[] lignes );
		public	abstract	EReponseFonction	AfficheDernierMessage();
		#endregion
	}
}
