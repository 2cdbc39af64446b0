/*
 * Serializable holder for a report author's name, mail and phone, all stored as plain strings with
 * no checks on their values.
 */
using System;
namespace WeldaTix.Model.Rapport
{
    [Serializable]
    class AuteurModel
    {
        private string nomAuteur;
        private string mail;
        private string tel;


        public string NomAuteur
        {
            get { return nomAuteur; }
            set { nomAuteur = value; }
        }
     
        public string Mail
        {
            get { return mail; }
            set { mail = value; }
        }
       

        public string Tel 
        {
            get { return tel; }
            set { tel = value; }
        }
    }
}
