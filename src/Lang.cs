/*
 * Holds a small in-memory string table keyed by IDs and returns each entry in the language chosen
 * by GameManager.env.currentLang. Init must fill the table before Get is called. Text components
 * registered by NonChangingLabel are kept in _labelsNoChange, and ChangeLabelsFromLang rewrites
 * each of them from the ID on its NonChangingLabel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Language {
    public string ID;
    public string en;
    public string fr;
    public string es;
    public string ge;
    public string ar;
}

public static class Lang {
    private static List<Language> lang;
    public static int count = 0;
    
    /// <summary>
    /// Scans the whole table and leaves count at the index of the last entry whose ID equals key,
    /// then reads that entry. If no entry matches, count keeps its previous value.
    /// </summary>
    public static string Get(string key) {
       
        for(int i = 0; i < lang.Count; i++) {
            
            if(lang[i].ID == key) 
                count = i;          
            
        }
        
        // French, German and Spanish pick their own column, and every other language, Arabic
        // included, falls back to English.
        if(GameManager.env.currentLang ==  SystemLanguage.French)
            return lang[count].fr;
        else if(GameManager.env.currentLang == SystemLanguage.German)
            return lang[count].ge;
        else if(GameManager.env.currentLang == SystemLanguage.Spanish)
            return lang[count].es;
        else
            return lang[count].en;
        
        
    }
    
    public static void Init() {
        
        lang = new List<Language>();
        lang.Add(new Language{ID="SM001", en="BEST LEVEL",es="MEJOR NIVEL",fr="NIVEAU ATTEINT",ge="BEST LEVEL",ar=""});
        lang.Add(new Language{ID="SM002", en="HIGHSCORE",es="PUNTUACIÓN MÁS ALTA",fr="MEILLEURE SCORE",ge="HIGHSCORE",ar=""});
        lang.Add(new Language{ID="IL001", en="LEVEL",es="NIVEL",fr="NIVEAU",ge="LEVEL",ar=""});
        lang.Add(new Language{ID="IL002", en="DESTROYS KEEPERS",es="DESTRUYA A LOS GUARDEROS",fr="DÉTRUIT LES GARDIENS",ge="ZERSTÖREN SIE WÄCHTER",ar=""});
        lang.Add(new Language{ID="IL003", en="FIREBALL",es="BOLA DE FUEGO",fr="LA BALLE DE FEU",ge="FEUERKUGEL",ar=""});
        lang.Add(new Language{ID="GO001", en="GAME OVER",es="JUEGO TERMINADO",fr="PARTIE TERMINÉE",ge="SPIEL IST AUS",ar=""});
        lang.Add(new Language{ID="GO002", en="CONTINUE?",es="¿CONTINUAR?",fr="CONTINUER?",ge="FORTSETZEN?",ar=""});
        lang.Add(new Language{ID="PN001", en="Rate this app",es="Califica esta aplicación",fr="Notez cette appli",ge="Bewerte diese App",ar=""});

    }

   
    public static List<Text> _labelsNoChange = new List<Text>();
    

    public static void ChangeLabelsFromLang() {
        

        for(int i  = 0; i < _labelsNoChange.Count; i++)
            _labelsNoChange[i].text = Get(_labelsNoChange[i].GetComponent<NonChangingLabel>()._idText);
    }
    
}
