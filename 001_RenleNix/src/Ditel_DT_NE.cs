/*
 * Drives a 2-line, 20-character display over a Liaison. AfficheLignes packs the lines into one
 * frame, with each line ended by a line-feed byte and the last one ended by a carriage return,
 * writes it, and reads a single reply byte. The outcome sets the out-of-service and
 * communication-error flags, and lines that were sent successfully become what
 * AfficheDernierMessage resends.
 */
using NorreVel;
using RalroTix;
using System;
using System.Linq;

namespace RenleNix
{
	public  class   Ditel_DT_NE : Afficheur
	{
		#region Constructeur / Destructeur
		public	Ditel_DT_NE( int Id,string Libelle,Liaison Liaison,int NoStation,int NoAfficheur,bool Actif ) : base( Id,Libelle,Liaison,NoStation,NoAfficheur,Actif )
		{
			this.NoAfficheur			=NoAfficheur;
			nbLignesAfficheur			=2;
			nbCaracteresLigneAfficheur	=20;
			adresseLigne				=new byte[1];

			TypePeripherique=ETypePeripherique.Afficheur;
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
		//Variables Privées
		protected	byte[]		adresseLigne;
		#endregion

		#region Méthodes
		//Méthodes Publiques
		public	override	EReponseFonction	AfficheLignes( string[] lignes )
		{
			EReponseFonction retour=EReponseFonction.ErreurInconnue;

			try
			{
				/// <summary>
				/// Calcul de la taille de la trame à envoyer
				/// </summary>
				byte	LG	=10; /// <param name="LG">Octet de fin de ligne ( LF ) </param>
				byte	LC	=13; /// <param name="LC">Octet de Fin de trame ( LC )</param>

				int		nbOctetsTrame		=0; /// <param name="nbOctetsTrame"> Taille de la trame à envoyer </param>
				int 	i					=0; /// <param name="i">Pour les boucles for</param>
				
				#region traitement message Ligne
				if ( lignes==null )
				{
					return retour;
				}

				// On calcul la longeur du message à envoyer (incluant le lf de chaque ligne)
				for( i=0;i<lignes.Count(); i++ ) 
				{
					if ( lignes[i]==null ) 
					{
						lignes[i]="";
					}
					nbOctetsTrame+=lignes[i].Length+1;
				}
				#endregion


				#region Génération de la trame à envoyer
				// On construit la trame à envoyer
				byte[] octetsMessageLigne=new byte[nbOctetsTrame];
				i=0;
				foreach ( string ligne in lignes )	
				{
					if ( ligne!=null )
					{
						foreach ( char caractere in ligne )
						{
							byte octet;
							char Caractere=caractere;
							// Accented letters and the degree sign are remapped before the cast,
							// and any other char is cast directly, which keeps only its low 8
							// bits.
							switch ( Caractere )
							{
								case 'é':
									Caractere='\x82';
									break;
								case 'è':
									Caractere='\x8A';
									break;
								case 'à':
									Caractere='\x85';
									break;
								case '°':
									Caractere='§';
									break;
								case 'ç':
									Caractere='\x87';
									break;
								case 'ë':
									Caractere='\x89';
									break;
							}
							octet=(byte)Caractere;
							octetsMessageLigne[i]=octet;
						   	i++;
						}
					}
					octetsMessageLigne[i]=LG;
					i++;
				}
				// The last separator becomes the end-of-frame byte, so {"AB","C"} is sent as A B
				// LF C CR. With an empty array i-1 is negative, the exception is caught and the
				// result stays ErreurInconnue.
				octetsMessageLigne[i-1]=LC;
				#endregion


				#region Envoi de la trame
				// The send is retried up to three times, but only while the write itself fails.
				// Once a write succeeds, the loop ends whatever the reply.
				for( int TentativeEnvoi=1;TentativeEnvoi<=3;TentativeEnvoi++ )
				{
					Liaison.videBufferReception();	
					if( Liaison.ecrire( octetsMessageLigne,nbOctetsTrame) ) 
					{
						int		nbOctetLus=1;
						byte[]	octetLu=new byte[nbOctetLus];
						if ( Liaison.lire( nbOctetLus,ref octetLu,ref nbOctetLus) ) 			
						{
							// Only a reply byte equal to 6 counts as success. The stored message
							// is the lines array itself, not a copy.
							if ( octetLu[0]==6 ) 
							{
								retour	=EReponseFonction.FonctionReussie;
								dernierMessageAffiche=lignes;
							}
							else
							{
								retour=EReponseFonction.ErreurCommandeImpossible;
							}
						}					
						else
						{
							retour=EReponseFonction.ErreurCommandeImpossible;
						}
						break;
					}
					else
					{
						retour=EReponseFonction.ErreurCommunication;
					}
				}
				#endregion
			}
			catch( Exception )
			{
			}
			// Any other result, including a caught exception, marks the display as out of service
			// and as having a communication error.
			horsService=(retour!=EReponseFonction.FonctionReussie);
			ErreurCommunication=(retour!=EReponseFonction.FonctionReussie);
			return retour;
		}

		public override EReponseFonction AfficheDernierMessage()
		{
			return AfficheLignes( dernierMessageAffiche );
		}
		#endregion
	}
}
