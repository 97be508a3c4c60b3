/*
 * Chooses three localized hint lines for Lily's current area and passes them to SetHints. The
 * methods cover five areas: the shed, the lab, the swamp outside the lab, the area where she meets
 * Bugsy, and the Outsider area. Each method reads progress flags from GameProgress.current, then
 * branches on _settings.CurrentLanguage for English, French, German, Spanish, Russian or
 * Portuguese. None of the methods here writes to either object. The area methods that read flags
 * test them in a fixed if/else-if order, and the first matching branch decides which hints are
 * shown.
 */
using Assets.Scripts.App;
using UnityEngine;
using Pewter.Core.Messaging;
using UnityEngine.SceneManagement;
using Zenject;

public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Chooses shed hints from five flags: lilyTestedShedMachine, gotTeddy, usedTeddy, gotNote and
    /// usedNote. Every combination of these flags matches one of the six branches. When
    /// lilyTestedShedMachine is false the first branch applies. When it is true, the later branches
    /// between them cover each remaining combination of gotTeddy, usedTeddy, gotNote and usedNote.
    /// </summary>
    private void InShedLily()
    {
        // This branch catches every state where the machine has not been tested, whatever the
        // teddy and note flags hold. Every later branch in this method can therefore assume
        // lilyTestedShedMachine is true.
        if (!GameProgress.current.lilyTestedShedMachine)
        {
            // Each branch tests the six languages one after another. If CurrentLanguage is any
            // other value, no branch runs and this method does not call SetHints. Each call passes
            // three strings in the same order: Lily's thought, then a nudge, then a direct
            // instruction naming the action.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("Where was Dad?", "Maybe he was looking for grandad in the shed?", "Inspect the machine in the shed.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Où est papa?", "Il est peut - être allé chercher papy dans le cabanon.", "Examinez la machine dans le cabanon.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Wo war Dad?", "Vielleicht suchte er im Schuppen nach Großvater?", "Inspiziere die Maschine im Schuppen.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¿Dónde estaba papá?", "¿Estaría buscando al abuelo en el cobertizo?", "Inspecciona la máquina del cobertizo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Где же папа?", "Может, он искал дедушку в сарае?", "Осмотрите машину в сарае");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Onde meu pai estava?", "Talvez ele estivesse procurando o vovô no galpão?", "Inspecione a máquina no galpão.");
        }
        else if (GameProgress.current.lilyTestedShedMachine && !GameProgress.current.gotTeddy && !GameProgress.current.usedTeddy)
        {
            // Reached when the machine is tested but the teddy has been neither picked up nor
            // used. For example, lilyTestedShedMachine=true, gotTeddy=false and usedTeddy=false
            // land here, and the note flags are not looked at.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I needed someone to test the machine with!", "Maybe Sir Fuzzle Puff was around?", "Grab Sir Fuzzle Puff in Arthur's room.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois tester la machine sur quelque chose.", "Peut - être que Sir Fuzzle Puff est dans le coin ?", "Prenez Sir Fuzzle Puff dans la chambre d'Arthur.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich brauchte jemanden, um die Maschine zu testen!", "Vielleicht war Sir Fuzzle Puff in der Nähe?", "Hol Sir Fuzzle Puff aus Arthurs Zimmer.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Necesitaba a alguien con quien probar la máquina!", "¿Puede que Don Mimosín estuviera por aquí?", "Ve a buscar a Don Mimosín a la habitación de Arthur.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Мне нужен кто - то для проверки машины!", "Может, сэр Фаззлпафф поможет?", "Принесите сэра Фаззлпаффа из комнаты Артура");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu precisava de algo para poder testar na máquina!", "Será que o Sir Fofo está por aqui?", " Pegue o Sir Fofo Almofadinha no quarto do Arthur.");
        }
        else if (GameProgress.current.lilyTestedShedMachine && GameProgress.current.gotTeddy)
        {
            // Matches whenever gotTeddy is true after testing, whatever usedTeddy holds. Because
            // this branch comes before the note branches, those are reached only while gotTeddy is
            // false.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had my test subject. Now to use him.", "Only one way to test the machine with the bear.", "Use the bear on the machine in the Shed.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai mon cobaye.", "Il n'y a qu'une façon de tester la machine avec l'ours.", "Utilisez l'ours avec la machine dans le cabanon.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Jetzt hatte ich mein Testobjekt und musste es nur noch einsetzen.", "Es gab nur einen Weg, die Maschine mit dem Bären zu testen.", "Platziere den Bären in der Maschine im Schuppen.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía a mi sujeto de pruebas.Era hora de usarlo.", "Solo hay una forma de probar la máquina con el osito.", "Usa el osito en la máquina del cobertizo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Теперь у меня есть подопытный мишка.За дело!", "Есть только один способ проверить машину медведем", "Примените медведя к машине в сарае");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Consegui minha cobaia.Agora devo usá - lo.", "Só há uma forma de testar a máquina com o urso.", "Use o urso na máquina no galpão.");
        }
        else if (GameProgress.current.usedTeddy && !GameProgress.current.gotNote && !GameProgress.current.usedNote)
        {
            // Needs usedTeddy true with no note held or used. lilyTestedShedMachine is already
            // true here, because the first branch took every false case. For example,
            // usedTeddy=true, gotTeddy=false, gotNote=false and usedNote=false select the
            // instruction to pick up the paper.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to leave a note for Dad.", "First I'd need some paper.", "Pick up the piece of paper in the Shed.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois laisser un message pour papa.", "Il me faut d'abord du papier.", "Prenez un bout de papier dans le cabanon.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste eine Nachricht für Dad hinterlassen.", "Zuerst brauchte ich ein Blatt Papier.", "Heb das Stück Papier im Schuppen auf.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que dejar una nota para papá.", "Antes necesitaría algo de papel.", "Coge un trozo de papel del cobertizo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо оставить папе записку", "Для начала мне необходима бумага", "Возьмите лист бумаги в сарае");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu tinha que deixar um recado para meu pai.", "Primeiro, precisaria de papel.", "Pegue um pedaço de papel no galpão.");
        }
        else if (GameProgress.current.gotNote && !GameProgress.current.usedNote && GameProgress.current.lilyTestedShedMachine)
        {
            // Taken while the note is held but not yet used. The lilyTestedShedMachine test always
            // passes at this point, for the reason given at the first branch. For example,
            // gotTeddy=false, usedTeddy=true, gotNote=true and usedNote=false pick this branch.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had the note. Now I needed somewhere to leave it.", "It had to go on something...or someone?", "Use the note on Dougal.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai écrit un message. Je dois trouver où le laisser.", "Je dois le mettre sur quelque chose... ou quelqu'un.", "Mettez le message sur Dougal.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte die Nachricht. Jetzt musste ich sie irgendwo hinterlegen.", "Ich musste sie irgendwo ... oder auf irgendjemandem hinterlassen", "Hinterlasse die Nachricht bei Dougal.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía la nota. Ahora tenía que dejarla en algún sitio.", "Tendría que pegarla en algo... ¿o alguien?", "Usa la nota en Dougal.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Записка готова. Теперь надо ее где-то оставить", "Надо оставить ее на чем-то… или на ком-то?", "Примените записку к Дугалу");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Escrevi o recado. Agora eu precisava de um lugar para deixar.", "Ela tinha que ficar em algum lugar... ou alguém?", "Use o recado em Dougal.");
        }
        else if (GameProgress.current.usedNote)
        {
            // Only usedNote decides this last step, so it also catches usedNote=true with
            // gotNote=false. Its hints point at entering the machine, which follows the note being
            // placed on Dougal.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("The note was ready, the machine was tested, I was ready to go!", "Only one way to follow Dad, Grandad and Sir Fuzzle Puff.", "Enter the machine in the shed.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Le message est prêt, la machine est prête, je peux y aller\u00A0!", "Il n'y a qu'une façon de suivre papa, papy et Sir Fuzzle Puff.", "Entrez dans la machine dans le cabanon.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Die Nachricht war fertig, die Maschine getestet, ich war bereit!", "Es gab nur einen Weg, Dad, Großvater und Sir Fuzzle Puff zu folgen.", "Betritt die Maschine im Schuppen.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("La nota estaba lista y la máquina había sido comprobada; ¡estaba preparada para el viaje!", "Solo había una forma de seguir a papá, al abuelo y a Don Mimosín.", "Entra en la máquina del cobertizo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Записка написана, машина протестирована, и я готова отправиться в путь!", "Вперед, вслед за папой, дедушкой и сэром Фаззлпаффом", "Войдите в машину в сарае");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("O recado já estava pronto e a máquina já tinha sido testada, eu estava preparada!", "Só há uma forma de seguir meu pai, o vovô e o Sir Fofo.", "Entre na máquina no galpão.");
        }
    }

    /// <summary>
    /// Reads no progress flags. Whatever the game state, the lab always gives the same three hints
    /// for a given language.
    /// </summary>
    private void InLabLily()
    {
        // The first two strings only suggest exploring. The third names the action that moves the
        // player on, which is leaving the lab.
        if (_settings.CurrentLanguage == Language.English)
            SetHints("This place is crazy. I wonder where Dad is?", "I should go exploring.", "Exit the lab.");
        else if (_settings.CurrentLanguage == Language.French)
            SetHints("Cet endroit est incroyable. Je me demande où est papa.", "Je ferais mieux d'explorer.", "Sortez du laboratoire.");
        else if (_settings.CurrentLanguage == Language.German)
            SetHints("Was für ein verrückter Ort. Ich frage mich, wo Dad ist?", "Ich sollte mich ein wenig umsehen.", "Verlasse das Labor.");
        else if (_settings.CurrentLanguage == Language.Spanish)
            SetHints("Este lugar es una pasada.Me pregunto dónde está papá.", "Debería ir a explorar.", "Sal del laboratorio.");
        else if (_settings.CurrentLanguage == Language.Russian)
            SetHints("Невероятное место. И где же папа, хотела бы я знать?", "Надо тут все исследовать", "Выйдите из лаборатории");
        else if (_settings.CurrentLanguage == Language.Portuguese)
            SetHints("Esse lugar é demais. Onde será que meu pai está?", "Eu deveria explorar.", "Saia do laboratório.");
    }

    /// <summary>
    /// Branches on the single flag lilyTrappedByMonster. With two branches covering true and false,
    /// any state gets hints when the language is one of the six.
    /// </summary>
    private void InSwampOutsideLabLily()
    {
        // Being trapped takes precedence over the exploring hints. While this flag is true, the
        // hints only describe using the sword on the tentacle.
        if (GameProgress.current.lilyTrappedByMonster)
        {
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I was trapped!", "Maybe I could loosen the tentacle?", "Use the sword on the tentacle.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je suis coincée\u00A0!", "Je pourrais peut-être forcer le tentacule à me lâcher.", "Utilisez l'épée avec le tentacule.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich war gefangen!", "Vielleicht kann ich die Tentakel lösen ? ", "Setze das Schwert bei der Tentakel ein.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Estaba atrapada!", "¿Quizás podría liberarme del tentáculo ? ", "Usa la espada en el tentáculo.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Я попала в ловушку!", "Как бы освободиться от щупальца ? ", "Примените меч к щупальцу");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu estava presa!", "Será que consigo soltar o tentáculo ? ", "Use a espada no tentáculo.");
        }
        else
        {
            // Covers every state where lilyTrappedByMonster is false, both before and after the
            // trap. The hints point to the lamp as the way onward.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("Always good to go exploring!", "That lamp looked pretty.", "Interact with the lamp and go exploring.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'adore explorer\u00A0!", "Cette lampe est jolie.", "Interagissez avec la plante et allez explorer.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Seine Umgebung zu erforschen, das ist immer gut!", "Die Lampe sah hübsch aus.", "Interagiere mit der Lampe und geh auf Erkundungsgang.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Siempre viene bien explorar!", "Esa lámpara era bonita.", "Interactúa con la lámpara y ve a explorar.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Исследовательский поход - это здорово!", "Этот светильник вполне ничего", "Нажмите на светильник и отправляйтесь исследовать местность");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("É sempre bom sair e explorar!", "Aquela lâmpada parecia bonita.", "Interaja com a lâmpada e vá explorar.");
        }
    }

    /// <summary>
    /// Walks an eight-step chain through meeting Bugsy, escaping the pen and following the Birrel,
    /// and the first matching branch wins. Checked case by case, every combination of the flags
    /// reaches one branch. Once lilyMetBugsy is true, each later branch takes the case where the
    /// previous step's flag is true and the next step's flag is false. The last two branches handle
    /// the Birrel fur flags.
    /// </summary>
    private void InBugsyArea()
    {
        // Before Lily has met Bugsy, this branch applies regardless of every later flag in the
        // chain.
        if (!GameProgress.current.lilyMetBugsy)
        {
            // These hints only send the player up the path. Walking up the path is where
            // lilyMetBugsy presumably becomes set, though that is done outside these methods.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I wonder where the monster left me?", "I guess I should go look around.", "Walk up the path.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je me demande où le monstre m'a recrachée.", "Je ferais mieux d'aller explorer.", "Avancez sur le chemin.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich frage mich, wo das Monster mich hingebracht hat.", "Ich sollte mich wohl ein bisschen umsehen.", "Geh den Pfad entlang.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¿Me pregunto dónde me ha dejado el monstruo ? ", "Supongo que debería ir a buscar por los alrededores.", "Sube por el sendero.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Интересно, куда этот монстр меня притащил?", "Надо бы тут осмотреться", "Идите по дороге");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Onde será que o monstro me deixou?", "Acho que vou investigar o lugar.", "Siga para cima.");
        }
        else if (GameProgress.current.lilyMetBugsy & !GameProgress.current.gotVine)
        {
            // The condition uses `&` on bools, which evaluates both operands but gives the same
            // true or false result as `&&`. The following branches mix the two operators with the
            // same outcome. Reached for lilyMetBugsy=true with gotVine=false.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had to find a way out of this pen.", "Every adventurer needs a rope!", "Try to climb the vine on the wall.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je dois sortir de cet enclos.", "Les aventuriers ont besoin d'une corde.", "Essayez de monter en utilisant la liane.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich musste einen Weg aus diesem Gehege finden.", "Jeder Abenteurer braucht ein Seil!", "Versuche, an den Weinranken an der Mauer emporzuklettern.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Tenía que encontrar una salida del cerco.", "¡Todo aventurero necesita una cuerda!", "Intenta trepar con la liana en el muro.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Надо найти выход из этого загона", "Веревка всегда пригодится в пути!", "Попытайтесь забраться на стену по лиане");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu precisava descobrir como sair do cercado.", "Todo aventureiro precisa de uma corda!", "Experimente escalar a vinha.");
        }
        else if (GameProgress.current.gotVine & !GameProgress.current.InPenWithPenOpen)
        {
            // Needs the vine taken while InPenWithPenOpen is still false. For example,
            // lilyMetBugsy=true, gotVine=true and InPenWithPenOpen=false give the hint to use
            // Bugsy on the climb spot and then jump into the flower.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("If the rope wouldn't work, maybe there was another way to get up there.", "Bugsy said he was happy to help!", "Use Bugsy on the climb spot, and then jump in the flower.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("La liane n'a pas tenu. Je dois trouver une autre façon de monter.", "Bugsy a accepté de m'aider\u00A0!", "Utilisez Bugsy sur le rebord, puis sautez dans la fleur.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Wenn das mit dem Seil nicht funktioniert, dann gibt es vielleicht einen anderen Weg.", "Bugsy sagte, er würde mir gern helfen!", "Benutze Bugsy für den Kletterpunkt und springe dann in die Pflanze.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Si la cuerda no funcionaba, quizás había otra manera de subir ahí.", "¡Bichifuz decía que le encantaría ayudar!", "Usa a Bichifuz en el sitio para trepar y después salta en la flor.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Если с веревкой ничего не получается, возможно, найдется другой способ выбраться", "Багси сказал, что рад будет помочь!", "Отправьте Багси к карнизу, а затем спрыгните в цветок");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Se a corda não dá certo, talvez tenha alguma outra forma de subir ali.", "O Insetinho disse que ficaria feliz em ajudar.", "Use o Insetinho para subir no local e depois pule na flor.");
        }
        else if (GameProgress.current.InPenWithPenOpen & !GameProgress.current.gotOutOfPen)
        {
            // Matches while InPenWithPenOpen is true but gotOutOfPen is false. The last hint
            // points to the gate as the way out.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("Bugsy was able to get my sword pretty easily.", "If Bugsy could fit then so could I!", "Exit the pen using the gate, and go exploring!");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Bugsy a facilement récupéré mon épée.", "Si Bugsy peut passer, alors moi aussi.", "Sortez de l'enclos par le portail et allez explorer.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Bugsy kam ohne Problem an mein Schwert heran.", "Wenn Bugsy das kann, dann kann ich das auch!", "Verlasse das Gehege durch das Gatter und geh auf Erkundungsgang.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("Bichifuz pudo conseguir mi espada con facilidad.", "¡Si Bichifuz cabía, entonces yo también!", "¡Sal del cerco usando la puerta y ve a explorar!");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Багси с легкостью достал мой меч", "Если уж Багси смог, значит, смогу и я!", "Выйдите из загона через ворота и снова на поиски!");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("O Insetinho conseguiu facilmente pegar minha espada.", "Se o Insetinho coube, eu também caibo!", "Saia do cercado usando o portão e vá explorar!");
        }
        else if (GameProgress.current.gotOutOfPen & !GameProgress.current.wingsStolen)
        {
            // Reached once gotOutOfPen is true and wingsStolen is still false. The hints send Lily
            // along the path after Bugsy.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I was out of the pen!", "Where had Bugsy gone?", "Follow the path to Bugsy.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Je suis sortie de l'enclos.", "Où est passé Bugsy?", "Suivez le chemin pour rejoindre Bugsy.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Ich hatte das Gehege verlassen!", "Wo war Bugsy?", "Folge dem Pfad und suche Bugsy.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Estaba fuera del cerco!", "¿Dónde había ido Bichifuz?", "Sigue el camino hasta Bichifuz.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Я выбралась из загона!", "Куда делся Багси ? ", "Идите к Багси");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu saí do cercado!", "Aonde o Insetinho foi ? ", "Siga o rastro do Insetinho.");
        }
        else if (GameProgress.current.gotOutOfPen && GameProgress.current.wingsStolen & !GameProgress.current.gotBirrelBit & !GameProgress.current.usedBirrelBit)
        {
            // Since `&` binds tighter than `&&`, the condition reads gotOutOfPen && (wingsStolen &
            // !gotBirrelBit & !usedBirrelBit). The result is the same as joining all four tests.
            // For example, gotOutOfPen=true, wingsStolen=true and both fur flags false select the
            // hint to pick up the fur.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("That Birrel stole my wings!", "Maybe there was a clue about where the Birrel went.", "Pick up the Birrel fur by the flowers.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Le Birrel a volé mes ailes\u00A0!", "Le Birrel a peut-être laissé un indice indiquant où il est allé.", "Prenez la fourrure de Birrel près des fleurs.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Das Flederhörnchen hat meine Flügel gestohlen!", "Vielleicht gab es eine Spur.", "Hol dir den Flederhörnchenpelz bei den Blumen.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Ese Ardiélago me robó las alas!", "Quizá hubiera una pista sobre la dirección del Ardiélago.", "Recoge el pelaje del Ardiélago junto a las flores.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Этот Биррел украл мои крылышки!", "Может быть, что - то подскажет мне, куда спрятался Биррел", "Возьмите шерсть Биррела возле цветов");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Aquele morsquilo roubou minhas asas!", "Talvez tenha alguma pista de onde o morsquilo foi.", "Pegue o pelo de morsquilo perto das flores.");
        }
        else if (GameProgress.current.gotBirrelBit & !GameProgress.current.usedBirrelBit)
        {
            // Holds while the fur has been picked up but not yet given to Bugsy. If usedBirrelBit
            // becomes true, this branch is skipped and the last one is taken instead.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("I had the fur, but what next?", "If Dougal was here he'd sniff the fur and find the Birrel.", "Use the fur on Bugsy.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("J'ai la fourrure. Et maintenant\u00A0?", "Si Dougal était là, il reniflerait la fourrure et retrouverait le Birrel.", "Utilisez la fourrure sur Bugsy.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Jetzt hatte ich den Pelz, aber was nun?", "Wenn du Dougal hier wäre, würde er an dem Pelz schnüffeln und das Flederhörnchen finden.", "Lass Bugsy am Pelz schnuppern.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¿Tenía el pelaje, pero ahora qué?", "Si Dougal estuviera aquí, olfatearía el pelaje y encontraría al Ardiélago.", "Usa el pelaje en Bichifuz.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Шерсть у меня, но что же дальше?", "Будь здесь Дугал, он обнюхал бы шерсть Биррела и смог его выследить", "Покажите шерсть Багси");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("Eu estava com o pelo, mas e aí?", "Se Dougal estivesse aqui, poderia cheirar o pelo do morsquilo.", "Use o pelo no Insetinho.");
        }
        else if (GameProgress.current.usedBirrelBit)
        {
            // Only usedBirrelBit is tested here, so gotBirrelBit=false with usedBirrelBit=true
            // also lands here. Its hints point to the middle plant.
            if (_settings.CurrentLanguage == Language.English)
                SetHints("Bugsy was hot on the trail of the Birrel!", "He seemed to think the Birrel had used the middle plant.", "Enter the middle plant.");
            else if (_settings.CurrentLanguage == Language.French)
                SetHints("Bugsy est sur la piste du Birrel.", "Il semble penser que le Birrel a utilisé la fleur du milieu.", "Entrez dans la fleur du milieu.");
            else if (_settings.CurrentLanguage == Language.German)
                SetHints("Bugsy war dem Flederhörnchen auf der Spur!", "Er schien zu glauben, dass das Flederhörnchen die mittlere Pflanze benutzt hatte.", "Geh in die mittlere Pflanze.");
            else if (_settings.CurrentLanguage == Language.Spanish)
                SetHints("¡Bichifuz había dado con el rastro del Ardiélago!", "Al parecer, creía que el Ardiélago había usado la planta del centro.", "Entra en la planta del centro.");
            else if (_settings.CurrentLanguage == Language.Russian)
                SetHints("Багси взял след Биррела!", "Похоже, он решил, что Биррел воспользовался средним растением", "Залезьте в среднее растение");
            else if (_settings.CurrentLanguage == Language.Portuguese)
                SetHints("O Insetinho estava seguindo o rastro do morsquilo!", "Ele pareceu achar que o morsquilo tinha usado a planta do meio.", "Entre na planta do meio.");
        }
    }

    /// <summary>
    /// Like the lab, this area reads no progress flags. The language alone picks the three hints.
    /// </summary>
    private void InOutsiderArea()
    {
        // For each language the strings follow the same order as elsewhere: getting the wings
        // back, a question about where Lily is, and then following the path.
        if (_settings.CurrentLanguage == Language.English)
            SetHints("I got my wings back!", "Where am I?", "Follow the path");
        else if (_settings.CurrentLanguage == Language.French)
            SetHints("J'ai récupéré mes ailes.", "Où suis-je\u00A0?", "Suivez le chemin.");
        else if (_settings.CurrentLanguage == Language.German)
            SetHints("Ich hatte meine Flügel wieder!", "Wo bin ich?!", "Folge dem Pfad.");
        else if (_settings.CurrentLanguage == Language.Spanish)
            SetHints("¡He recuperado mis alas!", "¿Dónde estoy ? ", "Sigue el camino");
        else if (_settings.CurrentLanguage == Language.Russian)
            SetHints("Крылышки снова у меня!", "Где я ? ", "Продолжайте идти");
        else if (_settings.CurrentLanguage == Language.Portuguese)
            SetHints("Consegui minhas asas de volta!", "Onde estou ? ", "Siga o caminho.");
    }
}
