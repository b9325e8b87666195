-- Données de démarrage de la base work : le site, le paramétrage général (PGParametre, Z_Parametre en langue FR)
-- et l'utilisateur ADMIN (mot de passe ADMIN, à changer) vérifié par le client et le service de licence.
-- Aucune configuration de périphérique : les ponts, bornes, indicateurs... se saisissent dans le client.
INSERT OR IGNORE INTO "V_Site" ("Id", "Designation", "CalcReference", "ServerType") VALUES ('SITE1', 'Site principal', 'SITE1 - Site principal', 1);
INSERT OR IGNORE INTO "PGParametre" ("Id", "ModeFonctionnementActivite", "AutorisationSaisiePoidsParOperateur", "ModeCalculPoidsNet", "GestionCodeSiteSurBadge", "LongueurCodeBadge", "ForcerPeseesBorneEnDoublePesee", "LongueurCodeAleatoire", "NumeroParActivite", "V_Site_Id")
VALUES (1, 0, 0, 0, 0, 5, 0, 4, 0, 'SITE1');
INSERT INTO "Z_Parametre" ("Id", "Langue_Id") SELECT '5a0f3c1e-7d2b-4e8a-9c61-0b4d2f8e6a13', 'FR' WHERE NOT EXISTS (SELECT 1 FROM "Z_Parametre");
INSERT OR IGNORE INTO "Z_Utilisateur" ("Id", "MotDePasse") VALUES ('ADMIN', 'ADMIN');
