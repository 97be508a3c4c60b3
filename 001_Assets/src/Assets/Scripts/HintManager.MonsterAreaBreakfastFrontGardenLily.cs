/*
 * Picks the hint text for three scenes of the game. There is one method per scene, and each reads
 * progress flags on GameProgress.current and the language in _settings. Each method walks an
 * if/else-if ladder of flag tests in story order, and the first stage whose test holds wins.
 * Inside that stage, a second ladder on CurrentLanguage picks one of six translations and passes
 * three strings to a single SetHints call. The strings go from a line in the speaker's own voice,
 * to a nudge, to a plain instruction. If no stage or no language matches, SetHints is not called,
 * so whatever hints were set earlier stay in place.
 */
using Assets.Scripts.App;
using Corale.Colore.Core;
using Pewter;
using Pewter.Core.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public partial class HintManager : MonoBehaviour, IMessageSubscriber
{
    /// <summary>
    /// Sets the monster-area hints from five stages keyed on SynovoTrappedByFogMonster,
    /// LilyReadyToRescue, LilyOnLedge, usedVine and landedOnDad. Later tests don't repeat the
    /// negations of earlier ones, so the order of the ladder decides overlaps. For example, with
    /// usedVine set but the first two flags clear, the opening stage still wins. With
    /// SynovoTrappedByFogMonster set and LilyReadyToRescue, LilyOnLedge and usedVine all clear, no
    /// test holds and no SetHints call is made.
    /// </summary>
    private void InMonsterArea()
    {
        // A single & between two bools evaluates both operands and gives the same truth value as
        // &&. This opening stage holds only while both flags are clear, and it doesn't look at
        // LilyOnLedge or usedVine at all.
        if (!GameProgress.current.SynovoTrappedByFogMonster &
            !GameProgress.current.LilyReadyToRescue)
        {
            // The language tests run through six fixed values. If CurrentLanguage is anything
            // other than English, French, German, Spanish, Russian or Portuguese, every test fails
            // and this stage sets nothing.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The three arguments step from story text, to a hint, to the direct action, here
                // walking right. Every SetHints call below keeps the same three-part order, so the
                // third string is the one that spells out the move.
                this.SetHints("The portal had left me somewhere I didn't know.", "Nothing to do but go exploring.", "Walk to the right.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Le portail m'a transporté dans un endroit inconnu.", "Je n'ai d'autre choix que d'explorer.", "Avancez vers la droite.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Das Portal hatte mich an einen unbekannten Ort gebracht.", "Ich muss mich erstmal gründlich umsehen.", "Geh nach rechts.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("El portal me había dejado en un lugar desconocido para mí.", "No hay nada que hacer salvo explorar.", "Camina hacia la derecha.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Портал привел меня в совершенно незнакомое место", "Что ж, придется все тут исследовать", "Идите направо");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("O portal havia me deixado em um lugar desconhecido.", "Nada a fazer além de explorar.", "Vá para a direita.");
            }

        }

        else if (GameProgress.current.LilyReadyToRescue &
                 !GameProgress.current.LilyOnLedge &
                 !GameProgress.current.usedVine)
        {
            // Reached when LilyReadyToRescue is set while LilyOnLedge and usedVine are both clear.
            // With LilyReadyToRescue set, the opening stage can't match, because it needs that
            // flag clear.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction names two steps in a required order: Synovo distracts the
                // monster first, and only then is Bugsy used on the ledge.
                this.SetHints("I needed help to climb the ledge but Bugsy was busy.", "Maybe Dad could buy us some time.", "Make Synovo distract the monster and then use Bugsy on the ledge to climb up.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Je dois monter sur le rebord, mais Bugsy est occupé.", "Papa pourra peut-être nous faire gagner du temps.", "Synovo doit détourner l'attention du monstre pendant que Lily utilise Bugsy pour monter sur le rebord.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich brauchte Hilfe, um auf den Fenstersims zu kommen, aber Bugsy war beschäftigt.", "Vielleicht kann Dad uns ein bisschen Zeit verschaffen.", "Lass Synovo das Monster ablenken und benutze dann Bugsy, um auf den Fenstersims zu klettern.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Necesitaba ayuda para trepar hasta la cornisa, pero Bichifuz estaba ocupado.", "Quizás papá podía conseguirnos algo de tiempo.", "Haz que Synovo distraiga al monstruo y después usa a Bichifuz en la cornisa para trepar.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Самой мне не залезть на карниз, но Багси занят", "Вот бы папа выиграл для нас немножко времени", "Заставьте Эйдана отвлечь чудовище, а затем попросите Багси помочь вам залезть на карниз");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava subir na borda, mas o Insetinho estava ocupado.", "Talvez papai pudesse nos ajudar.", "Faça Synovo distrair o monstro, depois use Insetinho na borda para subir.");
            }

        }
        else if (GameProgress.current.LilyOnLedge &
                 !GameProgress.current.usedVine)

        {
            // Reached when LilyOnLedge is set and usedVine is clear, once the earlier stages fail.
            // LilyReadyToRescue isn't tested here. Trace: SynovoTrappedByFogMonster=true,
            // LilyReadyToRescue=false, LilyOnLedge=true, usedVine=false. The opening stage fails
            // on the trapped flag, the ledge-climb stage fails on LilyReadyToRescue, and this
            // stage matches.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I was able to get above the monster.", "If only I could get it off my Dad.", "Use the vine on the monster.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai pu aller au-dessus du monstre.", "Si seulement je pouvais l'éloigner de mon père.", "Utilisez la liane sur le monstre.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich konnte über das Monster gelangen.", "Wenn ich es nur von meinem Dad ablenken könnte.", "Benutze die Weinranke für das Monster.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Pude llegar y situarme sobre el monstruo.", "Ojalá pudiera alejarlo de papá.", "Usa la liana en el monstruo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Я могла бы одолеть чудовище", "Лишь бы только отвлечь его от папы", "Примените лиану к чудовищу");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu consegui subir acima do monstro.", "Se eu conseguisse tirar ele de cima do meu pai...", "Use a vinha no monstro.");
            }

        }

        else if (GameProgress.current.usedVine && !GameProgress.current.landedOnDad)
        {
            // The last two stages both key on usedVine and are split by landedOnDad. Both earlier
            // rescue stages require usedVine clear, so with usedVine set they fail. This stage
            // then wins while landedOnDad is clear, unless the opening stage, which ignores
            // usedVine, has already matched.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("The vine fell out of my hands!", "If I couldn't pull the vine, maybe someone else could.", "Use bugsy on the vine, and jump down onto Synovo.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("La liane m'a échappé des mains\u00A0!", "Si je ne peux pas tirer sur la liane, quelqu'un d'autre le pourra.", "Utilisez Bugsy sur la liane, puis sautez sur Synovo.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Die Weinranke ist mir aus den Händen gerutscht!", "Wenn ich das mit der Weinranke nicht schaffte, dann vielleicht jemand anderes!", "Setze Bugsy bei der Weinranke ein und springe auf Synovo.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡La liana se me escapó de las manos!", "Si yo no podía tirar de la liana, quizás alguien podría.", "Usa a Bichifuz en la liana y salta sobre Synovo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Лиана выпала у меня из рук!", "Мне эту лиану не подтянуть, но, наверное, это мог бы сделать кто - то другой", "Отправьте Багси к лиане и спрыгните к Эйдану");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("A vinha caiu das minhas mãos!", "Se eu não puder puxar a vinha, talvez tenha alguém que possa.", "Use Insetinho na vinha, depois pule em Synovo.");
            }
        }

        else if (GameProgress.current.usedVine && GameProgress.current.landedOnDad)
        {
            // Final monster-area stage: usedVine and landedOnDad both set. The stage above
            // requires landedOnDad clear, so the two never overlap. No else follows, so any state
            // that gets this far without matching makes no SetHints call.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I had at least controlled the monster.", "Maybe there was a way to get rid of him.", "Use the vine on the turret.");
            }

            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai enfin maîtrisé le monstre.", "Je pourrais peut-être m'en débarrasser.", "Attachez la liane à la tourelle.");
            }

            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Wenigstens hatte ich das Monster in den Griff bekommen.", "Vielleicht gab es einen Weg, ihn loszuwerden.", "Benutze die Weinranke beim Turm.");
            }

            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Al menos había controlado al monstruo.", "Quizás había una forma de deshacerse de él.", "Usa la liana en la torre.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Теперь, по крайней мере, я управляю чудовищем", "Должен же быть способ одолеть его", "Примените лиану к башенке");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu tinha controlado o monstro.", "Talvez tenha alguma forma de se livrar dele.", "Use a vinha na torreta.");
            }

        }

    }

    /// <summary>
    /// Sets the breakfast hints from seven stages that follow the breakfast tasks in order. The
    /// tasks are: checking the table, finding the oats bag empty, getting the pot, having the
    /// cupboard opened, getting a new bowl, getting the oats, and going back to the prep table.
    /// Most stages test the flag just earned and the next one not yet earned. They rely on the
    /// failed tests above them to rule out everything else.
    /// </summary>
    private void InBreakfast()
    {
        // The first stage holds whenever lilyCheckedBreakfast is clear, whatever the other flags
        // say. Every later stage is therefore reached only with the table already checked, even
        // those that don't test lilyCheckedBreakfast themselves.
        if (!GameProgress.current.lilyCheckedBreakfast)

        {
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction here, inspecting the prep table, is the same one the last stage
                // gives. The flags differ: this stage keys on the table not yet being checked, the
                // last one on all three items being held.
                this.SetHints("I was so hungry. I needed to make breakfast!", "The breakfast table had all I needed.", "Inspect the prep table.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                // The second string ends with a no-break space after the full stop, so it carries
                // one trailing space character that the other languages don't have.
                this.SetHints("J'ai très faim. Je dois préparer le petit-déjeuner\u00A0!", "Tout ce qu'il me faut se trouve sur la table du petit-déjeuner.\u00A0", "Examinez la table.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich war hungrig, ich musste Frühstück machen!", "Auf dem Frühstückstisch lag alles, was ich brauchte.", "Inspiziere den Frühstückstisch.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Tenía muchísima hambre. ¡Tenía que hacer el desayuno!", "La mesa del desayuno tenía todo lo que necesitaba.", "Inspecciona la mesa del desayuno.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Я так голодна. Надо приготовить завтрак!", "На столе есть все, что мне нужно", "Рассмотрите то, что находится на столе");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu estava com tanta fome. Eu precisava fazer café da manhã!!", "Tinha tudo que eu precisava na mesa.", "Inspecione a mesa.");
            }

        }
        
        else if (GameProgress.current.lilyCheckedBreakfast 
            && ! GameProgress.current.clickedOnEmptyOats)

        {
            // Reached once the table is checked while clickedOnEmptyOats is clear. The hint points
            // at the oats bag, and the next stage waits on clickedOnEmptyOats being set.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("Everything I needed was right here!", "I should check all the stuff on the table.", "Inspect the bag of oats.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Tout ce qu'il me faut est prêt\u00A0!", "Je devrais examiner ce qui se trouve sur la table.", "Examinez le sac de flocons d'avoine.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Alles, was ich brauchte, war schon da.", "Ich sollte mir die Sachen auf dem Tisch genau ansehen.", "Inspiziere den Haferflockenbeutel.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡Todo lo que necesitaba estaba ahí mismo!", "Debería comprobar todo lo que había en la mesa.", "Inspecciona el saco de avena.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Здесь есть все, что мне нужно!", "Надо рассмотреть все, что находится на столе", "Осмотрите мешок с овсянкой");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Tinha tudo que eu precisava logo ali!", "Eu deveria verificar as coisas na mesa.", "Inspecione o saco de aveia.");
            }

        }
        else if (GameProgress.current.lilyCheckedBreakfast 
            && !GameProgress.current.lilyGotPot
            && GameProgress.current.clickedOnEmptyOats)

        {
            // After the two tests above have failed, lilyCheckedBreakfast and clickedOnEmptyOats
            // are both already known to be set. The && checks repeat that, and only !lilyGotPot
            // narrows the state down.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I needed a big pot for making breakfast!", "The pot must be around here somewere.", "Grab the pot.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Il me faut une marmite pour préparer le petit - déjeuner.", "La marmite ne doit pas se trouver loin.", "Prenez la marmite.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich brauchte einen großen Topf für das Frühstück.", "Der Topf muss hier irgendwo sein.", "Nimm dir den Topf.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡Necesitaba una cazuela grande para hacer el desayuno!", "La cazuela debe estar por aquí, en algún sitio.", "Coge la cazuela.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Для приготовления завтрака мне нужна большая кастрюля!", "Кастрюля должна быть где-то здесь", "Возьмите кастрюлю");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava de uma panela maior para fazer café da manhã!", "A panela deve estar por aqui.", "Pegue a panela.");
            }

        }
        else if (GameProgress.current.lilyGotPot 
            && !GameProgress.current.dougalOpenedCupboard )

        {
            // From here on the stages stop testing the earlier breakfast flags. Trace:
            // checked=true, clicked=true, pot=true, cupboard=false. Stage one fails on checked,
            // stage two fails on clicked, the pot stage fails on pot, and this stage matches.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I needed a new bowl for breakfast!", "I needed help opening the cupboard.", "Use Dougal on the cupboard.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Il me faut un autre bol pour le petit-déjeuner\u00A0!", "J'ai besoin d'aide pour ouvrir le placard.", "Utilisez Dougal sur le placard.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich brauchte eine neue Schüssel für das Frühstück.", "Ich brauchte Hilfe, um den Küchenschrank zu öffnen.", "Setze Dougal beim Küchenschrank ein.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡Necesitaba otro bol para el desayuno!", "Necesitaba ayuda para abrir el armario.", "Usa a Dougal en el armario.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Для завтрака мне нужна новая миска!", "Самой мне буфет не открыть", "Отправьте Дугала к буфету");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava de uma nova tigela!", "Eu precisava de ajuda para abrir o armário.", "Use Dougal no armário.");
            }

        }
        else if (GameProgress.current.dougalOpenedCupboard
            && !GameProgress.current.lilyGotNewBowl)

        {
            // Matches once dougalOpenedCupboard is set and lilyGotNewBowl is clear, provided
            // lilyGotPot is set. If lilyGotPot were still clear, the pot stage above would win
            // first, because the ladder stops at the first match.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("The cupboard was unlocked!", "A new bowl would be in the cupboard that Dougal opened.", "Open the cupboard.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Le placard est ouvert!", "Il doit y avoir d'autres bols dans le placard que Dougal a ouvert.", "Ouvrez le placard.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Der Küchenschrank war nicht abgesperrt!", "In dem Küchenschrank, den Dougal geöffnet hatte, würde eine neue Schüssel sein.", "Öffne den Küchenschrank.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡El armario estaba abierto!", "Debería haber otro bol en el armario que Dougal había abierto.", "Abre el armario.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Буфет открыт!", "Новая миска, вероятно, в буфете, который открыл Дугал", "Откройте буфет");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("O armário foi aberto!", "Há uma nova tigela no armário que Dougal abriu.", "Abra o armário.");
            }

        }
        else if (GameProgress.current.lilyGotNewBowl
            && !GameProgress.current.lilyGotOats)
        {
            // Reached with the bowl held and lilyGotOats clear, once the cupboard stage has
            // failed. That stage fails here because dougalOpenedCupboard is set, or lilyGotPot is
            // clear, in which case the pot stage above wins instead.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction chains two actions with timing: send Dougal to the front door,
                // then quickly use him on the oats bag. The hint before it explains why Dougal has
                // to be distracted first.
                this.SetHints("I needed the oats for breakfast!", "I needed to distract Dougal before I could get the oats.", "Use dougal on the front door and then quickly on the bag of oats.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai besoin de flocons d'avoine pour le petit-déjeuner\u00A0!", "Je dois détourner l'attention de Dougal pour pouvoir aller chercher les flocons.", "Utilisez Dougal sur la porte d'entrée et prenez rapidement le sac.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich brauchte die Haferflocken fürs Frühstück.", "Ich musste Dougal ablenken, bevor ich die Haferflocken holte.", "Lenke Dougal mit der Eingangstür ab und eile dann schnell zum Haferflockenbeutel.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡Necesitaba la avena para desayunar!", "Tenía que distraer a Dougal antes de poder coger la avena.", "Usa a Dougal en la puerta delantera y después rápidamente en el saco de avena.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Чтобы приготовить завтрак, нужны овсяные хлопья!", "Чтобы добраться до хлопьев, надо отвлечь Дугала", "Отправьте Дугала к входной двери и скорее полезайте за мешком с овсянкой");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava de aveia para comer!", "Eu precisava distrair Dougal para poder pegar a aveia.", "Use Dougal na porta da frente e vá rapidamente pegar a aveia.");
            }

        }

        else if (GameProgress.current.lilyGotOats
            && GameProgress.current.lilyGotPot
            && GameProgress.current.lilyGotNewBowl)

        {
            // Needs the oats, pot and new bowl all held. It is reached only if
            // dougalOpenedCupboard is also set, because with lilyGotPot set and the cupboard flag
            // clear, the cupboard stage above matches first. No else follows, so a state that
            // slips past every test leaves the hints unchanged.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I had everything I needed for making breakfast!", "The prep table was ready.", "Inspect the prep table.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai tout ce qu'il me faut pour préparer le petit - déjeuner!", "La table est prête.", "Examinez la table.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich hatte alles, was ich brauchte, um Frühstück zu machen!", "Der Frühstückstisch war vorbereitet.", "Inspiziere den Frühstückstisch.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("¡Tenía todo lo que necesitaba para hacer el desayuno!", "La mesa del desayuno estaba lista.", "Inspecciona la mesa del desayuno.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Теперь у меня есть все необходимое для приготовления завтрака!", "Стол готов", "Осмотрите стол");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu estava com tudo que precisava para fazer café da manhã!", "A mesa está pronta.", "Inspecione a mesa.");
            }
        }
    }

    /// <summary>
    /// Sets Lily's front-garden hints from seven stages over openedBonnet, gotTimingBelt,
    /// usedTimingBelt, gotBone, usedBone, gotWings and gnomeBroken. The order of the ladder
    /// resolves overlaps. For example, while openedBonnet is clear the first stage wins even if
    /// gnomeBroken is set, because the gnome stage is tested last.
    /// </summary>
    private void InFrontGardenLily()
    {
        // The opening stage holds while openedBonnet is clear, and it points the player at the
        // spanner. None of the later flags are checked here, so this stage shadows all of them
        // until openedBonnet is set.
        if (!GameProgress.current.openedBonnet)

        {
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I needed to get to my shop but that gnome wouldn't let me pass.", "The side of the house had plenty of interesting things.", "Grab the spanner by the tractor.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Je dois atteindre ma boutique, mais le nain de jardin ne me laisse pas passer.\u00A0", "Il y a plein de choses intéressantes sur le côté de la maison.", "Prenez la clé anglaise sur le tracteur.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich musste zu meinem Laden, aber der Gartenzwerg wollte mich nicht vorbeilassen.", "Neben dem Haus gab es jede Menge interessante Dinge.", "Hol dir den Schraubenschlüssel aus dem Traktor.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Tenía que ir a mi tienda, pero ese gnomo no iba a dejarme pasar.", "Junto a la casa había muchas cosas interesantes.", "Coge la llave que sobresale del tractor.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Мне нужно попасть в мой магазинчик, но гном меня не пускает", "С этой стороны дома много интересного", "Возьмите гаечный ключ рядом с трактором");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava ir para minha loja, mas aquele gnomo não me deixava passar.", "A lateral da casa tinha um monte de coisas legais.", "Pegue a chave-inglesa perto do trator.");
            }
        }
        else if (GameProgress.current.openedBonnet 
            && !GameProgress.current.gotTimingBelt
            && !GameProgress.current.usedTimingBelt)

        {
            // Bonnet open, with the timing belt neither picked up nor used. Because usedTimingBelt
            // is tested too, a used belt skips this stage even if gotTimingBelt were clear.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The story line names the goal, getting over the wall. The belt and bone stages
                // below are the steps toward it.
                this.SetHints("I needed a way to get over the wall.", "Maybe I could salvage some tools around here?", "Inspect the open tractor.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Je dois passer par - dessus le mur.", "Je trouverai peut - être des outils ici.", "Examinez le moteur du tracteur.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich musste irgendwie über die Mauer kommen.", "Vielleicht finde ich hier ein paar Werkzeuge?", "Inspiziere den offenen Traktor.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Necesitaba una manera de sobrepasar el muro.", "Quizá podía rescatar algunas herramientas por aquí.", "Inspecciona el tractor abierto.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Надо как - то перелезть через стену", "Может, я смогу найти здесь какие-то инструменты?", "Осмотрите трактор");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu precisava passar por cima daquela parede.", "Será que consigo aproveitar algumas ferramentas aqui?", "Inspecione o trator aberto.");
            }

        }
        else if (GameProgress.current.gotTimingBelt
            && !GameProgress.current.usedTimingBelt)
        {
            // The belt is held but not yet used. Once usedTimingBelt is set, both this stage and
            // the one above fail, so the ladder moves on to the bone stages whatever gotTimingBelt
            // says.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("I had the timing belt. Now where to use it?", "There must be something I could tie the belt to.", "Use the timing belt on the tree branch.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai une courroie. Où l'utiliser\u00A0?", "Je devrais pouvoir attacher la courroie à quelque chose.", "Attachez la courroie à la branche d'arbre.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich hatte den Keilriemen. Was sollte ich damit machen?", "Es muss etwas geben, woran ich den Riemen befestigen kann.", "Benutze den Keilriemen am Ast des Baumes.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Tenía la correa de distribución. ¿Dónde podía usarla ?", "Debe haber algo a lo que pueda atar la correa.", "Usa la correa de distribución en la rama.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Я обнаружила ремень привода.И куда теперь его применить ?", "Нужно что-то, к чему я могла бы его привязать", "Привяжите ремень привода к ветке дерева");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Peguei a correia.Agora, onde usá - la ?", "Deve ter algum lugar onde ela pode ser amarrada.", "Use a correia no galho da árvore.");
            }

        }

        else if (GameProgress.current.usedTimingBelt
            && !GameProgress.current.gotBone
            && ! GameProgress.current.usedBone)
        {
            // Belt used, with the bone neither held nor used. Trace: openedBonnet=true,
            // gotTimingBelt=true, usedTimingBelt=true, gotBone=false, usedBone=false. The first
            // three stages fail (bonnet open, and both belt stages need the belt unused), and this
            // one matches.
            if (_settings.CurrentLanguage == Language.English)
            {
                this.SetHints("The belt was perfect. But I wasn't strong enough to swing over the wall.", "Maybe I could trick Dougal into helping?", "Look in the coal bunker.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("La courroie était parfaite, mais je n'étais pas assez forte pour passer par-dessus le mur.", "Je pourrais peut-être forcer Dougal à m'aider.", "Regardez dans la réserve de charbon.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Der Riemen war perfekt. Aber ich war nicht stark genug, um mich über die Mauer zu schleudern.", "Vielleicht könnte ich Dougal durch einen Trick dazu bringen, mir zu helfen?", "Sieh in den Kohlenkeller.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("La correa era perfecta.Pero yo no era lo bastante fuerte como para columpiarme hasta el otro lado del muro.", "¿Y si engañaba a Dougal para que me ayudara?", "Mira en la carbonera.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Ремень просто отличный.Но у меня не хватит сил перемахнуть через стену", "Может, удастся хитростью заставить Дугала мне помочь?", "Загляните в угольную яму");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("A correia era perfeita.Mas eu não era forte o suficiente para me lançar sobre a parede.", "Será que Dougal poderia ajudar?", "Olhe o depósito de carvão.");
            }

        }

        else if (GameProgress.current.usedTimingBelt
            && GameProgress.current.gotBone
            && !GameProgress.current.gotWings)
        {
            // Belt used and bone held, wings not yet. usedBone isn't tested here, so gotBone alone
            // decides between this stage and the one above. With gotBone clear and usedBone set,
            // neither bone stage matches, and unless gotWings or gnomeBroken is set, no SetHints
            // call is made.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction depends on two conditions at once: Lily must be sitting in the
                // belt when the bone is used on Dougal.
                this.SetHints("I had everything I needed to get over the wall.", "I needed to attract Dougal while I was in the belt.", "Use the bone on Dougal while sitting in the belt.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("J'ai tout ce qu'il me faut pour passer par-dessus le mur.", "Je dois attirer Dougal pendant que je suis assise sur la courroie.", "Utilisez l'os sur Dougal quand Lily est assise sur la courroie.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Ich hatte alles, was ich brauchte, um über die Mauer zu kommen.", "Ich musste Dougal anlocken, während ich im Riemen saß.", "Setze den Knochen bei Dougal ein, während du im Riemen sitzt.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Tenía todo lo que necesitaba para sobrepasar el muro.", "Tenía que atraer a Dougal mientras estaba en la correa.", "Usa el hueso en Dougal mientras te apoyas en la correa.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("У меня есть все необходимое, чтобы перелезть через стену", "Надо забраться в ремень и приманить Дугала", "Заберитесь в ремень и примените к Дугалу кость");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Eu tinha tudo que precisava para atravessar a parede.", "Eu precisava distrair Dougal enquanto estava na correia.", "Use o osso no Dougal enquanto estiver na correia.");
            }

        }

        else if (GameProgress.current.gotWings
            && !GameProgress.current.gnomeBroken)
        {
            // gotWings is set and the gnome is still intact. The belt and bone flags aren't tested
            // here, so earlier stages can still take precedence. With usedTimingBelt set and both
            // bone flags clear, the coal-bunker stage above wins even when gotWings is set.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction moves on to the sword, which no earlier front-garden stage
                // mentions. The next stage waits only on gnomeBroken.
                this.SetHints("If Dad's bike was still here, then maybe he was too.", "I had to get back into the house. The gnome would have to go.", "Use the sword on the gnome.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Si le vélo de papa est là, il est peut - être là aussi.", "Je dois retourner dans la maison.", "Utilisez l'épée sur le nain de jardin.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Wenn Dads Fahrrad noch da war, dann war er selbst vielleicht auch noch in der Nähe.", "Ich musste zurück ins Haus. Der Gartenzwerg musste aus dem Weg.", "Benutze das Schwert beim Gartenzwerg.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Si la bici de papá estaba aquí, entonces puede que él también.", "Tenía que volver a la casa. El gnomo tendría que mirar para otro lado.", "Usa la espada en el gnomo.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Если папин велосипед все еще здесь, может, и он тоже где - то рядом", "Я должна вернуться в дом. А гнома надо прогнать", "Примените меч к гному");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Se a bicicleta do meu pai ainda está aqui, isso significa que ele também está.", "Preciso voltar para a casa. O gnomo teria que morrer.", "Use a espada no gnomo.");
            }

        }

        else if (GameProgress.current.gnomeBroken)
        {
            // Last front-garden stage, keyed on gnomeBroken alone. It is reached only when every
            // stage above fails. The stage just above needs the gnome intact, so it never competes
            // with this one. No else follows, so a state that misses every test keeps the hints
            // set earlier.
            if (_settings.CurrentLanguage == Language.English)
            {
                // The instruction sends the player back into the house. It is the only
                // front-garden stage whose direct action is to leave the scene rather than use an
                // item.
                this.SetHints("Dad must still be around.", "I'd have to go looking for Dad in the house.", "Go back into the house.");
            }
            else if (_settings.CurrentLanguage == Language.French)
            {
                this.SetHints("Papa doit toujours se trouver ici.", "Je devrais aller chercher papa dans la maison.", "Retournez dans la maison.");
            }
            else if (_settings.CurrentLanguage == Language.German)
            {
                this.SetHints("Dad muss immer noch hier sein.", "Ich musste im Haus nach Dad suchen.", "Geh zurück ins Haus.");
            }
            else if (_settings.CurrentLanguage == Language.Spanish)
            {
                this.SetHints("Papá todavía debe andar por aquí.", "Iría a buscar a papá en casa.", "Vuelve a la casa.");
            }
            else if (_settings.CurrentLanguage == Language.Russian)
            {
                this.SetHints("Папа должен быть где-то здесь", "Надо бы поискать папу в доме", "Вернитесь в дом");
            }
            else if (_settings.CurrentLanguage == Language.Portuguese)
            {
                this.SetHints("Meu pai ainda deve estar por aqui.", "Eu tinha que procurar meu pai dentro de casa.", "Volte para a casa.");
            }

        }

    }

}
